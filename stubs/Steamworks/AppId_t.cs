// Stand-in for Steamworks.AppId_t (Steamworks.NET): a Steam app id.
using System;

namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET, no == operator or uint conversions here.
    /// </summary>
    [Serializable]
    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
        public override bool Equals(object other) { return other is AppId_t a && Equals(a); }
        public override int GetHashCode() { return m_AppId.GetHashCode(); }
        public override string ToString() { return m_AppId.ToString(); }
    }
}
