namespace TALDENOR.DataLayer
{
    /// <summary>
    /// Contains all the logic that performs the logic for the user data storing. 
    /// </summary>
    public class UserIntraction
    {
        /// <summary>
        /// The runtime runs this initializer once, even across threads, so only one instance
        /// exists.
        /// </summary>
        private static UserIntraction userIntraction = new UserIntraction();

        /// <summary>
        /// Private, blocking outside construction.
        /// </summary>
        private UserIntraction()
        {
        }


        /// <summary>
        /// Gets the instance of the this class (Implemented using singleton design pattern)
        /// </summary>
        public static UserIntraction Instance
        {

            get
            {
                return userIntraction;
            }

        }
    }
}
