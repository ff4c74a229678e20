/*
 * Minor device code set that holds only the value 0.
 */
namespace AMSEng
{
    public enum UNCLASSIFIED_MINOR
    {
        UNCLASSIFIED_MINOR_UNCLASSIFIED = 0
    }
}
