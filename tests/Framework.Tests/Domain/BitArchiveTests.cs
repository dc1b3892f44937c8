/*
 * Tests BitWriter and BitReader: values go in bit by bit, Bytes gives the packed array, and a
 * BitReader over it must read back the same calls in the same order. The tests cover a round trip
 * of each value kind, the packing of bools into bits, and counted byte arrays. They also cover
 * serialized components that bound what a nested reader sees, an older archive that lacks a
 * trailing field, PeekByte and Align. The private Component and Settings classes read archives the
 * way versioned components do, so the tests can check how short reads are handled.
 */
namespace Framework.Tests.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using NUnit.Framework;

    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.DataContract;

    /// <summary>
    /// Bit archives: values written are read back in order, nested archives keep their bounds,
    /// and archives of an older, shorter format are still read.
    /// </summary>
    [TestFixture]
    public class BitArchiveTests
    {
        /// <summary>
        /// Tells a whole byte still to read apart from the padding of the last byte.
        /// </summary>
        private const int BITS_IN_BYTE = 8;

        [Test]
        public void ValuesAreReadBackInTheOrderWritten()
        {
            var writer = new BitWriter();
            writer.WriteByte(0xA5);
            writer.WriteBool(true);
            // Writes 5 in 3 bits (101); the reader must ask for the same width to get it back.
            writer.WriteUInt(5, 3);
            writer.WriteString("Größe €");
            writer.WriteInt32(-123456);
            writer.WriteUInt32(uint.MaxValue);
            writer.WriteInt64(long.MinValue + 7);
            writer.WriteDouble(-0.1);
            writer.WriteDecimal(12345.6789m);
            writer.WriteColor(Color.FromArgb(10, 20, 30, 40));
            // Nullable values are written for null and non-null alike. The reader must return
            // null, 42, null and then the empty string, so null and an empty string stay distinct
            // in the archive.
            writer.WriteNullableInt32(null);
            writer.WriteNullableInt32(42);
            writer.WriteNullableString(null);
            writer.WriteNullableString(string.Empty);
            writer.WriteNullableDouble(2.5);
            writer.WriteListOfT((w, item) => w.WriteString(item), new List<string> { "a", "bc" });

            var reader = new BitReader(writer.Bytes);
            Assert.AreEqual(0xA5, reader.ReadByte());
            Assert.IsTrue(reader.ReadBool());
            Assert.AreEqual(5u, reader.ReadUInt(3));
            Assert.AreEqual("Größe €", reader.ReadString());
            Assert.AreEqual(-123456, reader.ReadInt32());
            Assert.AreEqual(uint.MaxValue, reader.ReadUInt32());
            Assert.AreEqual(long.MinValue + 7, reader.ReadInt64());
            Assert.AreEqual(-0.1, reader.ReadDouble());
            Assert.AreEqual(12345.6789m, reader.ReadDecimal());
            Assert.AreEqual(Color.FromArgb(10, 20, 30, 40).ToArgb(), reader.ReadColor().ToArgb());
            Assert.IsNull(reader.ReadNullableInt32());
            Assert.AreEqual(42, reader.ReadNullableInt32());
            Assert.IsNull(reader.ReadNullableString());
            Assert.AreEqual(string.Empty, reader.ReadNullableString());
            Assert.AreEqual(2.5, reader.ReadNullableDouble());
            CollectionAssert.AreEqual(new[] { "a", "bc" }, reader.ReadListOfT(r => r.ReadString()));

            // Only the zero padding of the last byte is left.
            Assert.Less(reader.AvailableBits, BITS_IN_BYTE);
            // The padding bits read as zero; after them nothing is left, and the next read throws
            // InvalidOperationException.
            Assert.AreEqual(0u, reader.ReadUInt(reader.AvailableBits));
            Assert.Throws<InvalidOperationException>(() => reader.ReadBool());
        }

        [Test]
        public void BoolsArePackedIntoBits()
        {
            var writer = new BitWriter();
            // True at even i gives the bits 1,0,1,0,1,0,1,0 and then 1. Bits fill a byte from its
            // most significant end: 10101010 is 0xAA, and the ninth bit opens a second byte,
            // 10000000 or 0x80, with the rest zero.
            for (int i = 0; i < 9; ++i)
                writer.WriteBool(i % 2 == 0);

            Assert.AreEqual(2, writer.Bytes.Length);
            Assert.AreEqual(0xAA, writer.Bytes[0]);
            Assert.AreEqual(0x80, writer.Bytes[1]);
        }

        [Test]
        public void NestedArchivesKeepTheirBoundsWhatTheirReadersDo()
        {
            var inner = new BitWriter();
            inner.WriteBool(true);
            inner.WriteInt32(7);
            inner.WriteBool(false);

            var outer = new BitWriter();
            outer.WriteBool(true);
            // The inner archive's bytes go in with their count, so the outer reader can take them
            // as one block whatever the inner reader reads.
            outer.WriteCountedByteArray(inner.Bytes);
            // An empty counted array; GetCountedReader reads it below as a reader with zero bits.
            outer.WriteCountedByteArray(new byte[0]);
            // A component whose reader stops early does not shift what follows it.
            outer.Serialize(new Component(1, "first"));
            outer.Serialize(new Component(2, "second"));
            outer.WriteByteArray(new byte[] { 1, 2, 3 });

            var reader = new BitReader(outer.Bytes);
            Assert.IsTrue(reader.ReadBool());
            // Only the inner bytes come back. The inner reader reads its three values and then has
            // only its own padding left, fewer than 8 bits.
            IBitReader innerReader = new BitReader(reader.ReadCountedByteArray());
            Assert.IsTrue(innerReader.ReadBool());
            Assert.AreEqual(7, innerReader.ReadInt32());
            Assert.IsFalse(innerReader.ReadBool());
            Assert.Less(innerReader.AvailableBits, BITS_IN_BYTE);
            Assert.AreEqual(0, reader.GetCountedReader().AvailableBits);

            var first = new Component(0, null) { ReadsTextOnly = false };
            var second = new Component(0, null) { ReadsTextOnly = true };
            reader.Deserialize(first);
            // second takes the number 2 but leaves "second" unread. The next ReadByte must still
            // give 1, the first byte after the serialized block.
            reader.Deserialize(second);
            Assert.AreEqual("first", first.Text);
            Assert.AreEqual(2, second.Number);
            Assert.IsNull(second.Text);
            Assert.AreEqual(1, reader.ReadByte());
            Assert.AreEqual(2, reader.ReadByte());
            Assert.AreEqual(3, reader.ReadByte());
        }

        [Test]
        public void ArchiveOfAnOlderVersionIsReadWithDefaultsForTheMissingFields()
        {
            // Version 0 wrote a version byte and two flags; version 1 adds a filter byte.
            var oldWriter = new BitWriter();
            oldWriter.WriteByte(0);
            oldWriter.WriteBool(true);
            oldWriter.WriteBool(true);

            var newWriter = new BitWriter();
            newWriter.WriteByte(1);
            newWriter.WriteBool(true);
            newWriter.WriteBool(false);
            newWriter.WriteByte(9);

            // The old archive holds 8 + 2 bits, so 6 padding bits remain, fewer than a byte, and
            // Read uses the default. The new one holds 8 + 2 + 8 bits and yields the filter 9.
            Assert.AreEqual(Settings.DEFAULT_FILTER, Settings.Read(new BitReader(oldWriter.Bytes)).Filter);
            Settings current = Settings.Read(new BitReader(newWriter.Bytes));
            Assert.AreEqual(9, current.Filter);
            Assert.IsFalse(current.ShowsVolume);
        }

        [Test]
        public void PeekByteLeavesTheByteToRead()
        {
            var writer = new BitWriter();
            writer.WriteBool(true);
            writer.WriteByte(0x3C);

            var reader = new BitReader(writer.Bytes);
            Assert.IsTrue(reader.ReadBool());
            // After one bit the byte straddles two bytes of the array. PeekByte must still give
            // 0x3C without moving on, so ReadByte returns it again.
            Assert.AreEqual(0x3C, reader.PeekByte());
            Assert.AreEqual(0x3C, reader.ReadByte());
        }

        [Test]
        public void AlignedValuesStartOnAByteBoundary()
        {
            var writer = new BitWriter();
            writer.WriteBool(true);
            writer.Align();
            writer.WriteByte(0x7F);
            writer.Align();
            writer.WriteBool(true);

            // Align pads with zeros to the next byte: the first bool becomes 0x80. The byte then
            // ends on a boundary, so the second Align adds nothing, and the last bool opens
            // another 0x80.
            Assert.AreEqual(new byte[] { 0x80, 0x7F, 0x80 }, writer.Bytes);

            var reader = new BitReader(writer.Bytes);
            Assert.IsTrue(reader.ReadBool());
            reader.Align();
            Assert.AreEqual(0x7F, reader.ReadByte());
            reader.Align();
            Assert.IsTrue(reader.ReadBool());
        }

        /// <summary>
        /// A component with a version byte; a reader set to read the text only stops before the
        /// number, as a reader of an older format would.
        /// </summary>
        private sealed class Component : IArchiveSerializable
        {
            public Component(int number, string text)
            {
                Number = number;
                Text = text;
            }

            public int Number { get; private set; }

            public string Text { get; private set; }

            public bool ReadsTextOnly { get; set; }

            public void Serialize(IBitWriter archive)
            {
                archive.WriteByte(0);
                archive.WriteInt32(Number);
                archive.WriteString(Text);
            }

            public void Deserialize(IBitReader archive)
            {
                // The version byte is read and not checked.
                archive.ReadByte();
                Number = archive.ReadInt32();
                // With ReadsTextOnly true the string is left unread and Text keeps its constructed
                // value, null in the test.
                if (!ReadsTextOnly)
                    Text = archive.ReadString();
            }
        }

        /// <summary>
        /// Settings read the way the components read archives of older versions.
        /// </summary>
        private sealed class Settings
        {
            public const byte DEFAULT_FILTER = 0;

            public bool ShowsVolume { get; private set; }

            public byte Filter { get; private set; }

            public static Settings Read(IBitReader archive)
            {
                var settings = new Settings();
                // Skips the version byte and the first flag; only the second flag is kept.
                archive.ReadByte();
                archive.ReadBool();
                settings.ShowsVolume = archive.ReadBool();
                // Fewer than 8 bits left means the archive ends in padding and has no filter byte.
                // The padding is read off and the default is used.
                if (archive.AvailableBits < BITS_IN_BYTE)
                {
                    archive.ReadUInt(archive.AvailableBits);
                    settings.Filter = DEFAULT_FILTER;
                }
                else
                {
                    settings.Filter = archive.ReadByte();
                }
                return settings;
            }
        }
    }
}
