/*
 * A discovered device identified only by its Location URL. Equality and hashing both use Location,
 * so List.Contains matches devices by URL, and an empty Location never equals anything.
 */
using System;

namespace VRPlayer.MedaiPlayer
{
    [Serializable]
    public class AirPlayDevice
    {
        public string Location = string.Empty;

        public override bool Equals(object obj)
        {
            return obj != null && !string.IsNullOrEmpty(this.Location) && this.Location.Equals(((AirPlayDevice)obj).Location);
        }

        public override int GetHashCode()
        {
            return this.Location != null ? this.Location.GetHashCode() : 0;
        }
    }
}
