namespace Encore.BL.Infrastructure
{
    /// <summary>
    /// Base of the business objects: holds the domain data the object works on and says whether it is valid.
    /// </summary>
    /// <typeparam name="T">Type of the domain data.</typeparam>
    public abstract class BusinessLogicObject<T>
    {
        /// <summary>
        /// The domain data the business object works on.
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// True when the data obeys the business rules of the object.
        /// </summary>
        public abstract bool IsValid { get; }
    }
}
