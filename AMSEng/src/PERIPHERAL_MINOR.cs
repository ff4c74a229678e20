/*
 * Minor device codes for peripherals. 16 and 32 sit above the values 0 to 4, so 16 | 2 gives 18.
 */
namespace AMSEng
{
    public enum PERIPHERAL_MINOR
    {
        PERIPHERAL_MINOR_KEYBOARD_MASK = 16,
        PERIPHERAL_MINOR_POINTER_MASK = 32,
        PERIPHERAL_MINOR_NO_CATEGORY = 0,
        PERIPHERAL_MINOR_JOYSTICK = 1,
        PERIPHERAL_MINOR_GAMEPAD = 2,
        PERIPHERAL_MINOR_REMOTE_CONTROL = 3,
        PERIPHERAL_MINOR_SENSING = 4
    }
}
