/*
 * Names a location and flags whether it is primary, with a ToString suited to logging.
 */
using System;

namespace QUAREVIA.UserManagement.System.AuthenticationContract
{
    [Serializable]

    public class LocationInfo
    {
        private string _locationName;
        private bool _isPrimary;

        public string LocationName
        {
            get { return _locationName; }
            set { _locationName = value; }
        }

        public bool IsPrimary
        {
            get { return _isPrimary; }
            set { _isPrimary = value; }
        }

        /// <summary>
        /// This is the only constructor, so every instance must be created with both values
        /// supplied.
        /// </summary>
        public LocationInfo(string locationName, bool isPrimary)
        {
            _locationName = locationName;
            _isPrimary = isPrimary;
        }

        /// <summary>
        /// Shows the location and the flag, for example "LocationName:X, IsPrimary:True".
        /// </summary>
        public override string ToString()
        {
            return string.Format("LocationName:{0}, IsPrimary:{1}", LocationName, IsPrimary);
        }
    }
}
