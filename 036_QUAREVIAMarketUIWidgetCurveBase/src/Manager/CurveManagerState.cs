/*
 * Carries the curve manager's persisted view state and turns it to and from an XML string with
 * XmlSerializer. The state covers scales as opaque byte arrays, cursor positions, the value box
 * position, selected contracts and slider visibility. Save writes a document whose root is
 * CurveManager, and Load reads one back. IsValidXml lets a caller check a string's root element
 * before handing it to Load.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;


namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
  [XmlRoot("CurveManager")]
  [DebuggerStepThrough]
  public class CurveManagerState
  {
    /// <summary>
    /// Must match the XmlRoot name above, or IsValidXml would reject strings that Save produced.
    /// </summary>
    private const string CURVE_MANAGER_ELEMENT_NAME = "CurveManager";

    public byte[] VerticalScale
    {
      set
      {
        _verticalScale = value;
      }
      get
      {
        return _verticalScale;
      }
    }

    public byte[] HorizontalScale
    {
      set
      {
        _horizontalScale = value;
      }
      get
      {
        return _horizontalScale;
      }
    }

    public byte[] SliderVerticalScale
    {
      set
      {
        _sliderVerticalScale = value;
      }
      get
      {
        return _sliderVerticalScale;
      }
    }


    public double[] HorizontalValueCursors { get; set; }
    public double[] HorizontalPercentCursors { get; set; }

    public byte[] SliderHorizontalScale
    {
      set
      {
        _sliderHorizontalScale = value;
      }
      get
      {
        return _sliderHorizontalScale;
      }
    }

    public int[] VerticalCursors
    {
      set
      {
        _verticalCursors = value;
      }
      get
      {
        return _verticalCursors;
      }
    }

    public double? CurrentHorizontalCursor
    {
      set
      {
        _currentHorizontalCursor = value;
      }
      get
      {
        return _currentHorizontalCursor;
      }
    }

    public int? CurrentVerticalCursor
    {
      set
      {
        _currentVerticalCursor = value;
      }
      get
      {
        return _currentVerticalCursor;
      }
    }

    public Point? ValueBoxPosition
    {
      set
      {
        _valueBoxPosition = value;
      }
      get
      {
        return _valueBoxPosition;
      }
    }

    public string[] SelectedContracts
    {
      set
      {
        _selectedContracts = value;
      }

      get
      {
        return _selectedContracts;
      }
    }

    /// <summary>
    /// XmlSerializer omits the element when the value equals this default, and the field starts
    /// true, so a missing element loads as a visible slider.
    /// </summary>
    [DefaultValue(true)]
    public bool IsSliderVisible
    {
      set
      {
        _isSliderVisible = value;
      }

      get
      {
        return _isSliderVisible;
      }
    }

    /// <summary>
    /// Reads only up to the first element. It returns true when that element's name is
    /// CurveManager, and false when the name differs or the string holds no element at all. The
    /// rest of the document is never checked, and malformed markup before the first element makes
    /// Read throw.
    /// </summary>
    public static bool IsValidXml(string state)
    {
      using (StringReader reader = new StringReader(state))
      {
        using (var xml = new System.Xml.XmlTextReader(reader))
        {
          // With no resolver, DTD or external references are not fetched while reading.
          xml.XmlResolver = null;
          while (xml.Read())
          {
            if (xml.NodeType == System.Xml.XmlNodeType.Element)
              return xml.Name == CURVE_MANAGER_ELEMENT_NAME;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Throws from the serializer when the string is not a CurveManagerState document, so callers
    /// can screen strings with IsValidXml first.
    /// </summary>
    public static CurveManagerState Load(string state)
    {
      using (StringReader reader = new StringReader(state))
      {
        var xml_ser = new XmlSerializer(typeof(CurveManagerState));
        return (CurveManagerState)xml_ser.Deserialize(reader);
      }
    }

    public string Save()
    {
      using (var writer = new StringWriter())
      {
        var xml_ser = new XmlSerializer(typeof(CurveManagerState));
        xml_ser.Serialize(writer, this);
        return writer.ToString();
      }
    }

    private byte[] _verticalScale;
    private byte[] _horizontalScale;
    private byte[] _sliderVerticalScale;
    private byte[] _sliderHorizontalScale;
    private int[] _verticalCursors;
    private double? _currentHorizontalCursor;
    private int? _currentVerticalCursor;
    private Point? _valueBoxPosition;
    private bool _isSliderVisible = true;
    private string[] _selectedContracts;
  }
}
