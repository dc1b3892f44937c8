/*
 * Holds window layout and notification settings for the message center UI in a form XmlSerializer
 * can read and write. Scalar values become XML attributes, and the size and position become child
 * elements.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace QUAREVIA.Messaging.UI.Widgets
{
  [Serializable]
  public sealed class UIPreferences
  {
		/// <summary>
    /// Default constructor used when serializer creates this object from XML.
		/// </summary>
		public UIPreferences()
		{}

		/// <summary>
		/// Without stored values, fields keep their type defaults: hidden, zero distances and
		/// width, empty size and position, and Normal state.
		/// </summary>
		private bool _visible;
		private int _bigSplitContainerDistance;
		private int _innerSplitContainerDistance;        
		private int _subjectColumnWidth;		
		private Size _formSize;
		private Point _formPosition;
		private FormWindowState _state;
		/// <summary>
		/// This is the only field that does not start at its type default, so XML that lacks this
		/// attribute keeps notifications enabled.
		/// </summary>
		private bool _ExternalVisualNotificationENABLED=true;
		#region Properties
		[XmlAttribute]
		public bool Visible
		{
			get {return _visible;}
			set {_visible = value;}
		}

		[XmlAttribute]
		public int BigSplitContainerDistance
		{
			get {return _bigSplitContainerDistance;}
			set {_bigSplitContainerDistance = value;}
		}

		[XmlAttribute]
		public int InnerSplitContainerDistance
		{
			get {return _innerSplitContainerDistance;}
			set {_innerSplitContainerDistance = value;}
		}
	    
		[XmlAttribute]
		public int SubjectColumnWidth
		{
			get {return _subjectColumnWidth;}
			set {_subjectColumnWidth = value;}
		}

		[XmlElement]
		public Size FormSize
		{
			get {return _formSize;}
			set {_formSize = value;}
		}

		[XmlElement]
		public Point FormPosition
		{
			get {return _formPosition;}
			set {_formPosition = value;}
		}

		/// <summary>
		/// XmlSerializer writes this enum as the name of its member.
		/// </summary>
		[XmlAttribute]
		public FormWindowState State
		{
			get {return _state;}
			set {_state = value;}
		}


		[XmlAttribute]
		public bool ExternalVisualNotificationEnabled
		{
			get { return _ExternalVisualNotificationENABLED; }
			set { _ExternalVisualNotificationENABLED = value; }

		}
		#endregion
  }
}
