// Stand-in for Steamworks.Callback<T> (Steamworks.NET): a registered handler for callbacks of type T, called when
// SteamAPI.RunCallbacks delivers what SteamStandIn.Post queued.
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        static readonly List<Callback<T>> registered = new List<Callback<T>>();
        readonly DispatchDelegate func;

        Callback(DispatchDelegate func) { this.func = func; }

        /// <summary>
        /// Unlike Steamworks.NET, this stub has no Unregister or Dispose, so handlers stay
        /// registered.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            var cb = new Callback<T>(func);
            lock (registered) registered.Add(cb);
            return cb;
        }

        internal static void Dispatch(T param)
        {
            Callback<T>[] now;
            lock (registered) now = registered.ToArray();
            foreach (var cb in now) cb.func?.Invoke(param);
        }
    }
}
