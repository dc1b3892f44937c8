/*
 * Records drawing calls as a compact binary command stream in memory and replays them later
 * against another IRender. Each recording method appends one record: a RenderOperationTypes byte
 * followed by its arguments. The bytes go through a BinaryWriter over a MemoryStream, except that
 * font and font-color payloads are written by a BinaryFormatter into the same stream. Render walks
 * the bytes written so far and decodes each record in the same field order. It calls the matching
 * renderer method and maps coordinates through the layer's vector transformation when that differs
 * from identity. Reset rewinds the buffer for reuse; after Dispose, Render produces nothing.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Rendering
{
	// Implements a reference ILayer. Records primitives into internal buffer for later execution.
	internal class GenericLayer : Layer
	{
		/// <summary>
		/// Starting capacity in bytes for the command buffer; the MemoryStream grows past it as
		/// records are appended.
		/// </summary>
		private const int INITIAL_BUFFER_CAPACITY = 64;

		// buffers that store drawing operations
		private MemoryStream _stream;
		/// <summary>
		/// Every recording method emits its opcode byte through this writer, and the formatter
		/// appends to the same stream, so records stay in call order.
		/// </summary>
		private BinaryWriter _writer;
		/// <summary>
		/// Used only for the Font and FontColor payloads; it serializes straight into _stream when
		/// recording and deserializes from the replay stream in Render.
		/// </summary>
		private IFormatter _formatter = new BinaryFormatter();

		// see Layer.cs for interface implementation

		internal GenericLayer(string id, ZOrderLevel level)
			: base(id, level)
		{
			// Stream and writer are created together and live until Dispose, which clears both
			// fields.
			_stream = new MemoryStream(INITIAL_BUFFER_CAPACITY);
			_writer = new BinaryWriter(_stream);
		}

		/// <summary>
		/// Empties the layer for re-recording: rewinding the writer makes new records start at
		/// offset zero, and truncating the length makes IsEmpty report true.
		/// </summary>
		public override void Reset()
		{
			_writer.Seek(0, SeekOrigin.Begin);
			_stream.SetLength(0);
		}

		public override bool IsEmpty
		{
			get
			{
				// Based on Length, while Render replays up to Position; after Reset both are zero.
				return _stream.Length == 0;
			}
		}

		/// <summary>
		/// Replays the recorded commands in order against renderer. A null renderer throws
		/// ArgumentNullException, and a disposed layer returns without output. An unknown opcode,
		/// or a transform record while a vector transformation is set, throws
		/// InvalidOperationException. A record cut short stops replay with a logged warning.
		/// </summary>
		public override void Render(IRender renderer)
		{
			// sanity checks
			if (renderer == null)
				throw new ArgumentNullException("renderer", "A valid renderer should be provided");

			if (_stream == null)
				return; // already disposed

			// Computed once per replay; when true, coordinates of lines, rectangles, polygons and
			// strings are mapped through the vector transformation before being passed on.
			bool hasVectorTransformation = !_transformation.Equals(MatrixD.Identity);

			// Wraps the existing buffer without copying, read-only, and limited to the bytes
			// written so far (Position), so spare capacity past the last record is never decoded.
			using (MemoryStream inputStream = new MemoryStream(_stream.GetBuffer(), 0,
				(int)_stream.Position, false, false))
			using (BinaryReader reader = new BinaryReader(inputStream))
			{
				// iterate over all commands saved in the buffer and execute them using supplied IRender object
				try
				{
					// Each pass consumes exactly one record; fields must be read with the same
					// types and in the same order as their recording method wrote them.
					while (inputStream.Position < inputStream.Length)
					{
						byte b = reader.ReadByte();

						// Get the unique identifier of the desired operation
						if (b < (byte)RenderOperationTypes.LineColor || b > ((byte)(RenderOperationTypes.MaxCount - 1)))
							throw new InvalidOperationException("Unknown render operation. Data buffer is corrupted.");
						// Bytes outside 1..28 were rejected just above and every value in that
						// range has a case, so the default branch is reached only if an enum value
						// is added without a case here.
						RenderOperationTypes type = (RenderOperationTypes)b;
						switch (type)
						{
							case RenderOperationTypes.LineColor:
								{
									// This color arrives as the 32-bit ARGB value written by
									// LineColor, and FillColor and Clear store theirs the same
									// way; each is rebuilt with new Color(uint).
									uint color = reader.ReadUInt32();
									renderer.LineColor(new Color(color));
								}
								break;
							case RenderOperationTypes.LineWidth:
								{
									double width = reader.ReadDouble();
									renderer.LineWidth(width);
								}
								break;
							case RenderOperationTypes.LinePattern:
								{
									float[] lengths = null;
									// LinePattern writes a zero count for both a null and an empty
									// array, and either replays as null.
									uint n = reader.ReadUInt32();
									if (n > 0)
									{
										lengths = new float[n];
										for (uint i = 0; i < n; ++i)
											lengths[i] = reader.ReadSingle();
									}
									renderer.LinePattern(lengths);
								}
								break;
							case RenderOperationTypes.FillColor:
								{
									uint color = reader.ReadUInt32();
									renderer.FillColor(new Color(color));
								}
								break;
							case RenderOperationTypes.AntiAlias:
								{
									bool value = reader.ReadBoolean();
									renderer.SetAntiAlias(value);
								}
								break;
							case RenderOperationTypes.RoundedLineCaps:
								{
									bool value = reader.ReadBoolean();
									renderer.SetRoundedLineCaps(value);
								}
								break;
							case RenderOperationTypes.Clear:
								{
									uint color = reader.ReadUInt32();
									renderer.Clear(new Color(color));
								}
								break;
							case RenderOperationTypes.DrawLine:
								{
									// Arguments are evaluated left to right, so the first double
									// read is X and the second Y, matching the sx, sy, ex, ey
									// write order.
									PointD start = new PointD(reader.ReadDouble(), reader.ReadDouble());
									PointD end = new PointD(reader.ReadDouble(), reader.ReadDouble());
									if (hasVectorTransformation)
									{
										start = _transformation.TransformPoint(start);
										end = _transformation.TransformPoint(end);
									}
									renderer.DrawLine(start, end);
								}
								break;
							case RenderOperationTypes.DrawHorizontalLine:
								{
									// coordinates order is important here !
									double startX = reader.ReadDouble();
									double endX = reader.ReadDouble();
									double y = reader.ReadDouble();
									PointD start = new PointD(startX, y);
									PointD end = new PointD(endX, y);
									if (hasVectorTransformation)
									{
										start = _transformation.TransformPoint(start);
										end = _transformation.TransformPoint(end);
									}
									// Only start.Y is passed as the line's y, so the end point's
									// transformed Y is not used.
									renderer.DrawHorizontalLine(start.X, end.X, start.Y);
								}
								break;
							case RenderOperationTypes.DrawVerticalLine:
								{
									// coordinates order is important here !
									double x = reader.ReadDouble();
									double startY = reader.ReadDouble();
									double endY = reader.ReadDouble();
									PointD start = new PointD(x, startY);
									PointD end = new PointD(x, endY);
									if (hasVectorTransformation)
									{
										start = _transformation.TransformPoint(start);
										end = _transformation.TransformPoint(end);
									}
									// Only start.X is passed as the line's x, so the end point's
									// transformed X is not used.
									renderer.DrawVerticalLine(start.X, start.Y, end.Y);
								}
								break;
							case RenderOperationTypes.DrawRectangle:
								{
									PointD point = new PointD(reader.ReadDouble(), reader.ReadDouble());
									SizeD size = new SizeD(reader.ReadDouble(), reader.ReadDouble());
									if (hasVectorTransformation)
									{
										// Example: point (10,20) and size (30,40) give corner
										// (40,60); under a scale of (2,-1) the point becomes
										// (20,-20) and the corner (80,-60), so the replayed size
										// is (60,-40) with a negative height.
										PointD rightBottom = point + size;
										// find right bottom point of the rectangle
										// rectangle can turn upside down
										point = _transformation.TransformPoint(point);
										rightBottom = _transformation.TransformPoint(rightBottom);
										size = new SizeD(rightBottom.X - point.X, rightBottom.Y - point.Y);
									}
									renderer.DrawRectangle(point.X, point.Y, size.Width, size.Height);
								}
								break;
							case RenderOperationTypes.FillRectangle:
								{
									PointD point = new PointD(reader.ReadDouble(), reader.ReadDouble());
									SizeD size = new SizeD(reader.ReadDouble(), reader.ReadDouble());
									if (hasVectorTransformation)
									{
										// Same corner-based mapping as DrawRectangle; a flipping
										// transformation can make width or height negative.
										PointD rightBottom = point + size;
										// find right bottom point of the rectangle
										// rectangle can turn upside down
										point = _transformation.TransformPoint(point);
										rightBottom = _transformation.TransformPoint(rightBottom);
										size = new SizeD(rightBottom.X - point.X, rightBottom.Y - point.Y);
									}
									renderer.FillRectangle(point.X, point.Y, size.Width, size.Height);
								}
								break;
							case RenderOperationTypes.DrawPolygon:
								{
									// Count is the int written from points.Count; zero replays as
									// an empty array.
									int len = reader.ReadInt32();
									PointD[] points = new PointD[len];
									for (int i = 0; i < len; i++)
									{
										double x = reader.ReadDouble();
										double y = reader.ReadDouble();
										points[i] = new PointD(x, y);
										// Each vertex is transformed as it is read.
										if (hasVectorTransformation)
											points[i] = _transformation.TransformPoint(points[i]);
									}
									// The border and fill flags follow the vertices, so they are
									// read only after all len pairs are consumed.
									bool hasBorders = reader.ReadBoolean();
									bool isFilled = reader.ReadBoolean();

									renderer.DrawPolygon(points, hasBorders, isFilled);
								}
								break;
							case RenderOperationTypes.DrawCircle:
								{
									// Circles, drawn or filled, replay only without a vector
									// transformation; otherwise replay stops with
									// NotImplementedException after the record's fields are read.
									PointD origin = new PointD(reader.ReadDouble(), reader.ReadDouble());
									double radius = reader.ReadDouble();
									if (hasVectorTransformation)
										// we should transform circle's radius and origin
										// and circle can turn into an ellipse
										throw new NotImplementedException("Drawing a circle with vector transformation is not implemented");
									renderer.DrawCircle(origin.X, origin.Y, radius);
								}
								break;
							case RenderOperationTypes.FillCircle:
								{
									PointD origin = new PointD(reader.ReadDouble(), reader.ReadDouble());
									double radius = reader.ReadDouble();
									if (hasVectorTransformation)
										throw new NotImplementedException("Filling a circle with vector transformation is not implemented");
									renderer.FillCircle(origin.X, origin.Y, radius);
								}
								break;
							case RenderOperationTypes.DrawString:
								{
									// Length-prefixed BinaryWriter string; the text precedes its
									// origin, unlike the argument order of DrawString.
									string text = reader.ReadString();
									PointD origin = new PointD(reader.ReadDouble(), reader.ReadDouble());
									// Only the origin is transformed; nothing about the font is
									// changed.
									if (hasVectorTransformation)
										origin = _transformation.TransformPoint(origin);
									renderer.DrawString(text, origin.X, origin.Y);
								}
								break;
							case RenderOperationTypes.Font:
								{
									FontDescription font = null;
									// The flag tells whether a serialized FontDescription follows;
									// false replays as a null font.
									bool hasFont = reader.ReadBoolean();
									if (hasFont)
										font = (FontDescription)_formatter.Deserialize(inputStream); 
									renderer.Font(font);
								}
								break;
							case RenderOperationTypes.FontColor:
								{
									// FontColor is always followed by a formatter payload, unlike
									// the other color records, which hold a raw ARGB value.
									Color color = (Color)_formatter.Deserialize(inputStream);
									renderer.FontColor(color);
								}
								break;
							case RenderOperationTypes.ClippingClear:
								// ClippingClear carries no arguments and maps to the parameterless
								// Clipping overload.
								renderer.Clipping();
								break;
							case RenderOperationTypes.Clipping:
								{
									double x = reader.ReadDouble();
									double y = reader.ReadDouble();
									double width = reader.ReadDouble();
									double height = reader.ReadDouble();
									// Clip rectangles are passed on without applying the vector
									// transformation.
									renderer.Clipping(x, y, width, height);
								}
								break;
							case RenderOperationTypes.Transformation:
								{
									// Renderer-side transforms are refused while a vector
									// transformation is active; the check runs before the six
									// elements are read.
									if (hasVectorTransformation)
										throw new InvalidOperationException("Vector and local layer transformations cannot be used together");
									double m11 = reader.ReadDouble();
									double m12 = reader.ReadDouble();
									double m21 = reader.ReadDouble();
									double m22 = reader.ReadDouble();
									double dx = reader.ReadDouble();
									double dy = reader.ReadDouble();
									// Elements arrive in MatrixD.Elements order (m11, m12, m21,
									// m22, dx, dy), as written by SetTransform.
									MatrixD matrix = new MatrixD(m11, m12, m21, m22, dx, dy);
									renderer.SetTransform(matrix);
								}
								break;
							case RenderOperationTypes.Translate:
								{
									if (hasVectorTransformation)
										throw new InvalidOperationException("Vector and local layer transformations cannot be used together");
									double x = reader.ReadDouble();
									double y = reader.ReadDouble();
									renderer.TranslateTransform(x, y);
								}
								break;
							case RenderOperationTypes.Scale:
								{
									if (hasVectorTransformation)
										throw new InvalidOperationException("Vector and local layer transformations cannot be used together");
									double x = reader.ReadDouble();
									double y = reader.ReadDouble();
									renderer.ScaleTransform(x, y);
								}
								break;
							case RenderOperationTypes.Rotate:
								{
									if (hasVectorTransformation)
										throw new InvalidOperationException("Vector and local layer transformations cannot be used together");
									double angle = reader.ReadDouble();
									renderer.RotateTransform(angle);
								}
								break;
							case RenderOperationTypes.ResetSettings:
								renderer.ResetSettings();
								break;
							case RenderOperationTypes.FontHorizontalAlignment:
								{
									// Alignment is stored as its int value and cast back without a
									// range check.
									FontAlignment alignment = (FontAlignment)reader.ReadInt32();
									renderer.FontHorizontalAlignment(alignment);
								}
								break;
							case RenderOperationTypes.FontVerticalAlignment:
								{
									FontAlignment alignment = (FontAlignment)reader.ReadInt32();
									renderer.FontVerticalAlignment(alignment);
								}
								break;
							case RenderOperationTypes.SetTabStops:
								{
									// SetTabStops writes 0 for a null array, so null replays as an
									// empty array rather than null.
									int count = reader.ReadInt32();
									float[] tabs = new float[count];
									for (int i = 0; i < count; i++)
									{
										tabs[i] = reader.ReadSingle();
									}
									renderer.SetTabStops(tabs);
								}
								break;
							default:
								throw new InvalidOperationException("Unknown render operation. Data buffer is corrupted.");
						}
					}
				}
				catch (IOException ex)
				{
					// IOException includes EndOfStreamException from a truncated record; replay
					// stops here with a warning, and commands already executed stay applied.
					Log.Warn("Unknown render operation. Data buffer is corrupted. {0}", ex.Message);
				}
				reader.Close();
			}
		}

		// standard Dispose pattern implementation
		protected override void Dispose(bool disposing)
		{
			// Nulling both fields lets Render detect a disposed layer through _stream and return
			// early; a second call skips both blocks.
			if (_writer != null)
			{
				_writer.Dispose();
				_writer = null;
			}
			if (_stream != null)
			{
				_stream.Dispose();
				_stream = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Opcode of each record, stored as one byte. Zero is unused, so a zeroed byte fails
		/// Render's range check, which accepts LineColor through MaxCount minus one.
		/// </summary>
		private enum RenderOperationTypes : byte
		{
			LineColor = 1,
			LineWidth = 2,
			LinePattern = 3,
			FillColor = 4,
			AntiAlias = 5,
			RoundedLineCaps = 6,
			ResetSettings = 7,
			Clear = 8,
			DrawLine = 9,
			DrawHorizontalLine = 10,
			DrawVerticalLine = 11,
			DrawRectangle = 12,
			FillRectangle = 13,
			DrawPolygon = 14,
			DrawCircle = 15,
			FillCircle = 16,
			DrawString = 17,
			FontColor = 18,
			Font = 19,
			ClippingClear = 20,
			Clipping = 21,
			Transformation = 22,
			Translate = 23,
			Scale = 24,
			Rotate = 25,

			FontHorizontalAlignment = 26,
			FontVerticalAlignment = 27,
			SetTabStops = 28,

			// IMPORTANT Keep new types before the MaxCount entry
			MaxCount,
		}

		/// <summary>
		/// Record layout: opcode, a bool flag, then a BinaryFormatter payload only when font is
		/// non-null.
		/// </summary>
		public override void Font(FontDescription font)
		{
			const byte typeId = (byte)RenderOperationTypes.Font;
			const bool containsFont = true;
			const bool notContainsFont = false;

			_writer.Write(typeId);
			if (font != null)
			{
				_writer.Write(containsFont);
				// Serializing to _stream right after the writer's flag keeps the payload directly
				// behind it, where Render expects it.
				_formatter.Serialize(_stream, font);
			}
			else
			{
				_writer.Write(notContainsFont);
			}
		}

		public override void FontColor(Color color)
		{
			_writer.Write((byte)RenderOperationTypes.FontColor);
			_formatter.Serialize(_stream, color);
		}

		public override void LineColor(Color color)
		{
			_writer.Write((byte)RenderOperationTypes.LineColor);
			_writer.Write(color.ARGB);
		}

		public override void LineWidth(double width)
		{
			_writer.Write((byte)RenderOperationTypes.LineWidth);
			_writer.Write(width);
		}

		public override void LinePattern(float[] lengths)
		{
			_writer.Write((byte)RenderOperationTypes.LinePattern);
			// A null array is recorded with count 0, exactly like an empty one.
			uint n = 0;
			if (lengths != null)
				n = (uint)lengths.Length;
			_writer.Write(n);
			for (uint i = 0; i < n; ++i)
				_writer.Write(lengths[i]);
		}

		public override void FillColor(Color color)
		{
			_writer.Write((byte)RenderOperationTypes.FillColor);
			_writer.Write(color.ARGB);
		}

		public override void SetAntiAlias(bool value)
		{
			_writer.Write((byte)RenderOperationTypes.AntiAlias);
			_writer.Write(value);
		}

		public override void SetRoundedLineCaps(bool value)
		{
			_writer.Write((byte)RenderOperationTypes.RoundedLineCaps);
			_writer.Write(value);
		}

		public override void ResetSettings()
		{
			_writer.Write((byte)RenderOperationTypes.ResetSettings);
		}

		public override void Clear(Color color)
		{
			_writer.Write((byte)RenderOperationTypes.Clear);
			_writer.Write(color.ARGB);
		}

		public override void DrawLine(double sx, double sy, double ex, double ey)
		{
			_writer.Write((byte)RenderOperationTypes.DrawLine);
			_writer.Write(sx);
			_writer.Write(sy);
			_writer.Write(ex);
			_writer.Write(ey);
		}

		public override void DrawHorizontalLine(double sx, double ex, double y)
		{
			_writer.Write((byte)RenderOperationTypes.DrawHorizontalLine);
			_writer.Write(sx);
			_writer.Write(ex);
			_writer.Write(y);
		}

		public override void DrawVerticalLine(double x, double sy, double ey)
		{
			_writer.Write((byte)RenderOperationTypes.DrawVerticalLine);
			_writer.Write(x);
			_writer.Write(sy);
			_writer.Write(ey);
		}

		public override void DrawRectangle(double x, double y, double width, double height)
		{
			_writer.Write((byte)RenderOperationTypes.DrawRectangle);
			_writer.Write(x);
			_writer.Write(y);
			_writer.Write(width);
			_writer.Write(height);
		}

		public override void FillRectangle(double x, double y, double width, double height)
		{
			_writer.Write((byte)RenderOperationTypes.FillRectangle);
			_writer.Write(x);
			_writer.Write(y);
			_writer.Write(width);
			_writer.Write(height);
		}

		public override void DrawPolygon(System.Collections.Generic.ICollection<PointD> points, bool hasBorders, bool isFilled)
		{
			_writer.Write((byte)RenderOperationTypes.DrawPolygon);
			// Count comes first so Render can size its array; points follow in the collection's
			// enumeration order.
			_writer.Write(points.Count);
			foreach (PointD point in points)
			{
				_writer.Write(point.X);
				_writer.Write(point.Y);
			}
			_writer.Write(hasBorders);
			_writer.Write(isFilled);
		}

		public override void DrawCircle(double x, double y, double radius)
		{
			_writer.Write((byte)RenderOperationTypes.DrawCircle);
			_writer.Write(x);
			_writer.Write(y);
			_writer.Write(radius);
		}

		public override void FillCircle(double x, double y, double radius)
		{
			_writer.Write((byte)RenderOperationTypes.FillCircle);
			_writer.Write(x);
			_writer.Write(y);
			_writer.Write(radius);
		}

		public override void DrawString(string text, double x, double y)
		{
			_writer.Write((byte)RenderOperationTypes.DrawString);
			// BinaryWriter rejects a null string with ArgumentNullException, so text must be
			// non-null.
			_writer.Write(text);
			_writer.Write(x);
			_writer.Write(y);
		}

		public override void FontHorizontalAlignment(FontAlignment alignment)
		{
			_writer.Write((byte)RenderOperationTypes.FontHorizontalAlignment);
			_writer.Write((int)alignment);
		}

		public override void FontVerticalAlignment(FontAlignment alignment)
		{
			_writer.Write((byte)RenderOperationTypes.FontVerticalAlignment);
			_writer.Write((int)alignment);
		}

		public override void SetTabStops(float[] tabs)
		{
			_writer.Write((byte)RenderOperationTypes.SetTabStops);
			if (tabs == null)
			{
				// Writes an int 0, the same width as tabs.Length, so the record layout is
				// unchanged for null.
				_writer.Write(0);
			}
			else
			{
				_writer.Write(tabs.Length);
				foreach (var t in tabs)
				{
					_writer.Write(t);
				}
			}
		}

		public override void Clipping()
		{
			_writer.Write((byte)RenderOperationTypes.ClippingClear);
		}

		public override void Clipping(double x, double y, double width, double height)
		{
			_writer.Write((byte)RenderOperationTypes.Clipping);
			_writer.Write(x);
			_writer.Write(y);
			_writer.Write(width);
			_writer.Write(height);
		}

		public override void SetTransform(MatrixD matrix)
		{
			_writer.Write((byte)RenderOperationTypes.Transformation);
			// Records the product of the layer's vector transformation and matrix, not matrix
			// alone; with the identity transformation the six values equal matrix.Elements.
			double[] matrixComponents = (_transformation * matrix).Elements;
			_writer.Write(matrixComponents[0]);
			_writer.Write(matrixComponents[1]);
			_writer.Write(matrixComponents[2]);
			_writer.Write(matrixComponents[3]);
			_writer.Write(matrixComponents[4]);
			_writer.Write(matrixComponents[5]);
		}

		public override void TranslateTransform(double x, double y)
		{
			// Translate, scale and rotate store only their arguments; the renderer applies them at
			// replay.
			_writer.Write((byte)RenderOperationTypes.Translate);
			_writer.Write(x);
			_writer.Write(y);
		}

		public override void ScaleTransform(double x, double y)
		{
			_writer.Write((byte)RenderOperationTypes.Scale);
			_writer.Write(x);
			_writer.Write(y);
		}

		public override void RotateTransform(double angle)
		{
			_writer.Write((byte)RenderOperationTypes.Rotate);
			_writer.Write(angle);
		}
	}
}
