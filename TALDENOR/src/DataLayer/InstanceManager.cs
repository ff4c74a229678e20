namespace TALDENOR.DataLayer
{
    /// <summary>
    /// Gives the business layer the singletons of the data layer.
    /// </summary>
    public class InstanceManager
    {
        private static InstanceManager instanceManager = new InstanceManager();

        public DeviceIntraction deviceIntraction = DeviceIntraction.Instance;
        public DataIntraction dataIntraction = DataIntraction.Instance;
        public CacheFactory cacheFactory = CacheFactory.Instance;

        /// <summary>
        /// Gets the instance of this class (Implemented using singleton design pattern)
        /// </summary>
        public static InstanceManager Instance
        {
            get
            {
                return instanceManager;
            }
        }
    }
}
