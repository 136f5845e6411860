// Stands in for the native host program: what its interop classes share, reading and writing the
// host state under their own class name.

namespace NativeHost
{
    /// <summary>
    /// Keys are "ClassName.Name" in NativeHostState; calls are recorded as "ClassName.Name(args)".
    /// </summary>
    public abstract class NativeHostObject
    {
        private string Key(string name)
        {
            return GetType().Name + "." + name;
        }

        protected bool Query(string name)
        {
            return NativeHostState.Get<bool>(Key(name));
        }

        protected string Text(string name)
        {
            return NativeHostState.Get(Key(name), string.Empty);
        }

        protected T Value<T>(string name, T fallback = default(T))
        {
            return NativeHostState.Get(Key(name), fallback);
        }

        protected void Set(string name, object value)
        {
            NativeHostState.Set(Key(name), value);
        }

        protected void Record(string name, params object[] args)
        {
            NativeHostState.Record(Key(name), args);
        }
    }
}
