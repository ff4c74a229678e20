/*
 * Minor device codes for phones, numbered 0 through 4.
 */
namespace AMSEng
{
    public enum PHONE_MINOR
    {
        PHONE_MINOR_UNCLASSIFIED = 0,
        PHONE_MINOR_CELLULAR = 1,
        PHONE_MINOR_CORDLESS = 2,
        PHONE_MINOR_SMART = 3,
        PHONE_MINOR_WIRED_MODEM = 4
    }
}
