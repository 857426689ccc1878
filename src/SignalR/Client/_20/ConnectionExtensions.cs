/*
 * Typed lookup in a connection's Items dictionary: a missing key yields default(T), and the stored
 * value is cast to T.
 */
namespace SignalR.Client._20
{
    public static class ConnectionExtensions
    {
        public static T GetValue<T>(IConnection connection, string key)
        {
            object value;

            if (connection.Items.TryGetValue(key, out value))
            {
                return (T)value;
            }

            return default(T);
        }
    }
}
