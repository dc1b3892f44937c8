/*
 * Stores one curve as a list of OHLL points plus a matching list of per-point color pairs, and
 * keeps the two lists aligned index for index. The constructor seeds count default points. Insert
 * and Remove then change both lists at the same index. Update and UpdateColors replace a single
 * entry and return whether anything differed. SortCurves returns a new list ordered by DateTime,
 * newest first.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
	/// <summary>
	/// A default instance has both colors null.
	/// </summary>
	public struct CurvePointColor
	{
		private Color? _point;

		private Color? _segment;

		public Color? Point
		{
			get{return _point;}
		}

		public Color? Segment
		{
			get{return _segment;}
		}

		/// <summary>
		/// The stale argument is stored as Point and the expired argument as Segment.
		/// </summary>
		public CurvePointColor(Color? stale, Color? expired)
		{
			_point = stale;
			_segment = expired;
		}
	}

	public class CurveData
	{
		readonly int _id;
		DateTime _dateTime;
		/// <summary>
		/// This list always has the same length as _colors, because every insert and removal
		/// touches both lists.
		/// </summary>
		readonly List<OHLL> _values;
		readonly List<CurvePointColor> _colors;
		Color _color;
		bool _isLabelVisible;
		string _label;
		int _width;
		CurveKind _curveKind;

		public CurveKind Kind
		{
			get { return _curveKind; }
			set { _curveKind = value; }
		}

		public int Id
		{
			get { return _id; }
		}

		public DateTime DateTime
		{
			get { return _dateTime; }
			set { _dateTime = value; }
		}

		public IList<OHLL> Values
		{
			// The returned wrapper blocks edits, so points can only change through Insert, Remove
			// and Update.
			get { return _values.AsReadOnly(); }
		}

		public IList<CurvePointColor> Colors
		{
			get { return _colors.AsReadOnly(); }
		}

		public bool IsLabelVisible
		{
			get { return _isLabelVisible; }
			set { _isLabelVisible = value; }
		}

		public string Label
		{
			// A null or empty label falls back to the curve's DateTime text.
			get { return string.IsNullOrEmpty(_label) ? _dateTime.ToString() : _label; }
			set { _label = value; }
		}

		public int Width
		{
			get { return _width; }
			set { _width = value; }
		}

		public Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		public ChartType ChartType { get; internal set; }

		public bool ShowValueLabels { get; internal set; }

		/// <summary>
		/// The defaults are a visible label, a Line chart and no value labels.
		/// </summary>
		public CurveData(int id, DateTime dateTime, Color color, int width, string label, int count, CurveKind kind)
			: this(id, dateTime, color, width, label, count, kind, true, ChartType.Line, false)
		{ }

		public CurveData(int id, DateTime dateTime, Color color, int width, string label, int count, CurveKind kind, 
			bool isLabelVisble, ChartType chartType, bool showValueLabels)
		{
			_id = id;
			_dateTime = dateTime;
			_color = color;
			_values = new List<OHLL>();
			_colors = new List<CurvePointColor>();
			_label = label;
			_width = width;
			_curveKind = kind;
			_isLabelVisible = isLabelVisble;
			ChartType = chartType;
			ShowValueLabels = showValueLabels;

			// For example, a count of 3 gives three OHLL.DEFAULT points, each with a null color
			// pair.
			for (int i = 0; i < count; ++i)
			{
				Insert(i);
			}
		}

		public static IEnumerable<CurveData> SortCurves(IList<CurveData> sourceCurves)
		{
			Comparison<CurveData> compareCurves = delegate(CurveData x, CurveData y)
				{
					// Negating the comparison puts later dates first. List.Sort is not stable, so
					// curves with equal dates may come out in any order.
					return -Comparer<DateTime>.Default.Compare(x.DateTime, y.DateTime);
				};

			// The sort runs on a copy, so the caller's list keeps its order.
			List<CurveData> sortedCurves = new List<CurveData>(sourceCurves);
			sortedCurves.Sort(compareCurves);
			return sortedCurves;
		}

		public void Insert(int index)
		{
			Insert(index, OHLL.DEFAULT);
		}

		public void Insert(int index, OHLL value)
		{
			_values.Insert(index, value);
			_colors.Insert(index, new CurvePointColor());
		}

		public void Remove(int index)
		{
			_values.RemoveAt(index);
			_colors.RemoveAt(index);
		}

		/// <summary>
		/// Returns false and leaves the point untouched when the new value equals the stored one.
		/// </summary>
		public bool Update(int index, OHLL value)
		{
			if (_values[index] != value)
			{
				_values[index] = value;
				return true;
			}
			return false;
		}

		public bool UpdateColors(int index, Color? stale, Color? expired)
		{
			if ((_colors[index].Segment != expired) || (_colors[index].Point != stale))
			{
				// The list holds copies of the struct, so the whole element must be replaced
				// rather than edited in place.
				_colors[index] = new CurvePointColor(stale, expired);
				return true;
			}
			return false;
		}
	}
}
