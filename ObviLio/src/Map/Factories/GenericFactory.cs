using System;

namespace Intuit.Dalvevik.Map.Factories
{
    /// <summary>
    /// Registered in the container in place of a ready object: each ConstructObject call runs the
    /// construction function again, so every caller gets a new object built at that moment.
    /// </summary>
    public class GenericFactory<T>
    {
        private readonly Func<T> constructor;

        public GenericFactory(Func<T> constructor)
        {
            this.constructor = constructor;
        }

        public T ConstructObject()
        {
            return constructor();
        }
    }
}
