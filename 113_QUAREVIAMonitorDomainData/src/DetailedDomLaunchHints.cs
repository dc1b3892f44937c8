/*
 * Layout hints for a detailed DOM launch (orientation, width or height for each layout, view
 * rectangle and in-page flag) that can be written to and read back from a bit archive. Serialize
 * writes a version byte and then the fields in a fixed order. Deserialize reads the version and
 * hands off to the reader for that version, so the writer and reader must keep the same field
 * order. The archive constructor fills every property through Deserialize.
 */
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data
{
    public class DetailedDomLaunchHints : IArchiveSerializable
    {
        public bool IsVertical { get; private set; }
        public int WidthForHorizontalLayout { get; private set; }
        public int HeightForVerticalLayout { get; private set; }
        public Rectangle ViewRect { get; private set; }
        public bool IsInPage { get; private set; }

        public DetailedDomLaunchHints(
            bool isVertical,
            int widthForHorizontalLayout,
            int heightForVerticalLayout,
            Rectangle viewRect,
            bool isInPage)
        {
            IsVertical = isVertical;
            WidthForHorizontalLayout = widthForHorizontalLayout;
            HeightForVerticalLayout = heightForVerticalLayout;
            ViewRect = viewRect;
            IsInPage = isInPage;
        }

        public DetailedDomLaunchHints(IBitReader archive)
        {
            Deserialize(archive);
        }

        public void Serialize(IBitWriter archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            // The version byte comes first so Deserialize can choose a reader; raising
            // SERIALIZATION_VERSION needs a matching branch in Deserialize.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);
        }

        public void Deserialize(IBitReader archive)
        {
            var version = archive.ReadByte();
            if (version == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                // Any version other than 0 is reported through Verify and no fields are read.
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
            }
        }

        void serializeRecentVersion(IBitWriter archive)
        {
            archive.WriteBool(IsVertical);
            // Height is written before width, the reverse of the constructor's parameter order;
            // deserializeVersion0 reads them in this same order.
            archive.WriteInt32(HeightForVerticalLayout);
            archive.WriteInt32(WidthForHorizontalLayout);
            archive.WriteInt32(ViewRect.Left);
            archive.WriteInt32(ViewRect.Top);
            archive.WriteInt32(ViewRect.Width);
            archive.WriteInt32(ViewRect.Height);
            archive.WriteBool(IsInPage);
        }

        void deserializeVersion0(IBitReader archive)
        {
            IsVertical = archive.ReadBool();
            HeightForVerticalLayout = archive.ReadInt32();
            WidthForHorizontalLayout = archive.ReadInt32();

            var rectLeft = archive.ReadInt32();
            var rectTop = archive.ReadInt32();
            var rectWidth = archive.ReadInt32();
            var rectHeight = archive.ReadInt32();
            // Rebuilds the rectangle from left, top, width and height, matching the four Int32
            // values that serializeRecentVersion writes.
            ViewRect = new Rectangle(rectLeft, rectTop, rectWidth, rectHeight);
            IsInPage = archive.ReadBool();
        }

        const byte SERIALIZATION_VERSION = 0;
    }
}
