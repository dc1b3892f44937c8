/*
 * Tests IniFile against real files. Each test writes a fresh .ini through write, reads or writes
 * it through a new IniFile, and compares single values or all of the file's lines. SetUp picks a
 * random path per test and TearDown deletes that file, so no two tests share a file. The cases
 * cover how values are found (case, comments, quotes), where written lines land, defaults stored
 * with a marker, values that need a licence signature, and boolean parsing.
 */
namespace Framework.Tests.Core
{
    using System.IO;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// The INI file format that quarevia.ini shares with the native client: how values are found
    /// and how writing leaves the rest of the file alone.
    /// </summary>
    [TestFixture]
    public class IniFileTests
    {
        private string _path;

        [SetUp]
        public void SetUp()
        {
            // A random name per test keeps a test from reading another test's file; the file
            // itself is only created by write.
            _path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
        }

        [TearDown]
        public void TearDown()
        {
            File.Delete(_path);
        }

        [Test]
        public void SectionAndKeyNamesMatchCaseInsensitively()
        {
            // Spaces around the name and after the value, together with the other case in the
            // query, show that names are matched without case and that the value is trimmed.
            write("[Network]", "HostName = data.example ");

            Assert.That(new IniFile(_path).ReadValue("NETWORK", "hostname"), Is.EqualTo("data.example"));
        }

        [Test]
        public void CommentsAndLinesBeforeTheFirstSectionAreIgnored()
        {
            // Key=outside lies before any section and the other line starts with ';', so neither
            // is found and the passed default comes back.
            write("Key=outside", "[Section]", ";Key=commented");

            Assert.That(new IniFile(_path).ReadValue("Section", "Key", "default"), Is.EqualTo("default"));
        }

        [Test]
        public void EnclosingQuotesAreRemoved()
        {
            write("[Paths]", "Log=\"C:\\Program Files\\log\"");

            Assert.That(new IniFile(_path).ReadValue("Paths", "Log"), Is.EqualTo("C:\\Program Files\\log"));
        }

        [Test]
        public void WritingAnExistingKeyReplacesOnlyItsLine()
        {
            write("; settings", "[A]", "X=1", "Y=2");

            new IniFile(_path).WriteValue("A", "x", "5");

            // The line is found without regard to case but rewritten with the caller's spelling
            // "x"; the comment line and Y=2 stay as they were.
            Assert.That(File.ReadAllLines(_path), Is.EqualTo(new[] { "; settings", "[A]", "x=5", "Y=2" }));
        }

        [Test]
        public void NewKeyGoesAfterTheLastEntryOfItsSection()
        {
            write("[A]", "X=1", "", "[B]", "Z=3");

            new IniFile(_path).WriteValue("A", "Y", "2");

            // Y=2 goes right after X=1 and before the blank line, so the blank line that separates
            // A from B stays in place.
            Assert.That(File.ReadAllLines(_path), Is.EqualTo(new[] { "[A]", "X=1", "Y=2", "", "[B]", "Z=3" }));
        }

        [Test]
        public void NewSectionIsAddedAtTheEnd()
        {
            write("[A]", "X=1");

            new IniFile(_path).WriteValue("B", "Y", "2");

            // A blank line is put between the old content and the new section.
            Assert.That(File.ReadAllLines(_path), Is.EqualTo(new[] { "[A]", "X=1", "", "[B]", "Y=2" }));
        }

        [Test]
        public void MissingKeyIsCreatedWithTheMarkedDefault()
        {
            write("[PacUpdater]");
            var iniFile = new IniFile(_path);

            // With this option a missing key is written to the file with the default, and the
            // default is returned.
            int minutes = iniFile.ReadIntValue("PacUpdater", "CheckIntervalMinutes", 10, IniFileOptions.CreateDefaultMissingResources);

            Assert.That(minutes, Is.EqualTo(10));
            // The stored text is the first marker followed by "10", so the file shows the value
            // was a default. ReadValue strips the marker and gives "10".
            Assert.That(iniFile.GetKeysAndValues("PacUpdater")["CheckIntervalMinutes"], Is.EqualTo(IniFile.DefaultValueMarkers[0] + "10"));
            Assert.That(iniFile.ReadValue("PacUpdater", "CheckIntervalMinutes"), Is.EqualTo("10"));
        }

        [Test]
        public void ValueThatNeedsALicenceSignatureIsNeverTaken()
        {
            write("[CustomerExperience]", "ShowCrashReportDialogWhenCeParticipationDeclined=0");

            // The file holds 0, but with this option and no signature in the file the passed
            // default true is returned.
            bool value = new IniFile(_path).ReadBoolValue("CustomerExperience", "ShowCrashReportDialogWhenCeParticipationDeclined",
                true, IniFileOptions.LicanceSignatureRequired);

            Assert.That(value, Is.True);
        }

        [Test]
        public void BooleansAreReadFromNumbersAndWords()
        {
            write("[Debug]", "A=1", "B=false", "C=Yes");
            var iniFile = new IniFile(_path);

            // "1" gives true, "false" gives false even though the default is true, and "Yes" gives
            // true.
            Assert.That(new[] { iniFile.ReadBoolValue("Debug", "A"), iniFile.ReadBoolValue("Debug", "B", true), iniFile.ReadBoolValue("Debug", "C") },
                Is.EqualTo(new[] { true, false, true }));
        }

        private void write(params string[] lines)
        {
            File.WriteAllLines(_path, lines);
        }
    }
}
