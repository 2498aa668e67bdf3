/*
 * Static holder whose nested generic Storage<T> wraps one public data field of type T.
 */
namespace EasyMobile.Internal
{
    public static class SerializableDictionary
    {
        public class Storage<T>
        {
            public T data;
        }
    }
}
