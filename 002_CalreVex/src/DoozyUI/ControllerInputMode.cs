/*
 * How controller input is read: none, by KeyCode, or by virtual button.
 */
namespace DoozyUI
{
    public enum ControllerInputMode
    {
        None,
        KeyCode,
        VirtualButton
    }
}
