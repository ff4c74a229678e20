namespace hp.BRANEREX.UI.Controls {
    
    // Summary:
    //     Defines the types of user input.
    public enum UserInputType {
        // Summary:
        //     Undefined
        Undefined = 0,
        //
        // Summary:
        //     The mouse wheel.
        MouseWheel = 1,
        //
        // Summary:
        //     The release of the left mouse button.
        MouseLeftButtonUp = 2,
        //
        // Summary:
        //     The keyboard.
        Keyboard = 3,
    }
}
