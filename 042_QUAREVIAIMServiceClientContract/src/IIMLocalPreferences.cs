/*
 * Declares the local notification preferences and the sound-file value they point to.
 * NotificationSoundFile never returns null from its path properties, compares and hashes by
 * FullPath alone, and plays itself through SoundPlayer while discarding any failure. The interface
 * extends ICloneable, so implementations provide their own copy.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.IM.Service.ClientContract
{
	public interface IIMLocalPreferences : ICloneable
	{
		bool NotifyOnUnansweredMessages { get; set; }

		List<NotificationSoundFile> NotificationSoundList { get; }

		NotificationSoundFile UnAnsweredMessageNotificationSoundFile { get; set; }

		int UnAnsweredMessageNotificationTime { get; set; }

		bool NotifyOnMessageReceived { get; set; }

		NotificationSoundFile MessageReceivedNotificationSoundFile { get; set; }

		bool DisplayToast { get; set; }
	}

	[Serializable]
	public struct NotificationSoundFile
	{
		/// <summary>
		/// Empty is the default struct value. Both of its fields are null, so both paths read back
		/// as empty strings.
		/// </summary>
		public static readonly NotificationSoundFile Empty;

		private string _shortName;

		private string _fullPath;

		public NotificationSoundFile( string shortName, string fullPath )
		{
			_fullPath = fullPath;

			_shortName = shortName;
		}

		public string ShortName
		{
			get
			{
				// A null field is turned into string.Empty here, so callers can call string
				// methods without a null check.
				if( _shortName == null )
				{
					return string.Empty;
				}
				return _shortName;
			}
			set
			{
				_shortName = value;
			}
		}

		public string FullPath
		{
			get
			{
				if( _fullPath == null )
				{
					return string.Empty;
				}
				return _fullPath;
			}
			set
			{
				_fullPath = value;
			}
		}

		public override string ToString()
		{

			return ShortName;
		}

		/// <summary>
		/// Only FullPath is compared, so two values with the same path but different short names
		/// are equal. Two values whose paths are both null or empty are also equal.
		/// </summary>
		public override bool Equals( object obj )
		{
			if( obj == null || GetType() != obj.GetType() )
				return false;

			return FullPath.Equals( ((NotificationSoundFile)obj).FullPath );

		}

		public override int GetHashCode()
		{
			// The hash follows FullPath, which keeps it consistent with Equals.
			return FullPath.GetHashCode();
		}

		public void PlaySound()
		{
			try
			{
				using( System.Media.SoundPlayer player = new System.Media.SoundPlayer( FullPath ) )
					player.Play();
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// Returns true for Empty and for any value whose path is null or empty.
		/// </summary>
		public bool IsPathEmpty()
		{
			return string.IsNullOrEmpty( FullPath );
		}
	}
}
