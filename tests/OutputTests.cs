/*
 * Tests that check a built program's output folder without running the program. Paths come from
 * assembly metadata attributes on the test assembly: ProgramOutput gives the folder and
 * Net48ReferenceAssemblies gives the .NET Framework reference set. Face assemblies are loaded into
 * a MetadataLoadContext, which resolves against those reference assemblies plus the face's own
 * dll, so their types and attributes are read but never run. Settings files are parsed as XML, and
 * each element checked must exist under the /Settings root. The FaceElements table sets both the
 * expected face folders and the elements checked in each face's settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Xunit;

namespace LockScreen.Tests
{
    /// <summary>
    /// Checks the program's output folder the way LockScreen.exe and its lock faces open it:
    /// MetroClock\Settings.xml, the images, and each face's LockScreen.dll with its own files.
    /// </summary>
    public class OutputTests
    {
        /// <summary>
        /// Single throws if the key is absent or repeated, and the static fields call this at type
        /// initialisation, so such an attribute problem fails every test.
        /// </summary>
        static string Metadata(string key) =>
            typeof(OutputTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == key).Value!;

        /// <summary>
        /// Every later path is built from this root, and the derived folders are computed once when
        /// the class loads.
        /// </summary>
        static readonly string Output = Metadata("ProgramOutput");
        static readonly string MetroClock = Path.Combine(Output, "MetroClock");
        static readonly string LockScreens = Path.Combine(MetroClock, "LockScreens");

        /// <summary>
        /// Both faces share these elements, and each face adds one more in FaceElements.
        /// </summary>
        static readonly string[] FaceCommonElements =
            { "AccessibilityButton", "BatteryInfo", "Font", "FontAligment", "TimeSize", "DateSize", "FontOpacity", "FontColor" };

        // The elements each face's LockScreen.LoadSettings and Settings.LoadSettings read.
        static readonly Dictionary<string, string[]> FaceElements = new()
        {
            ["BuildingWindows8DPLockScreen"] = FaceCommonElements.Append("LongDate").ToArray(),
            ["BuildingWindows8DemoLockScreen"] = FaceCommonElements.Append("WeekSize").ToArray(),
        };

        /// <summary>
        /// The resolver sees every reference dll, including those in Facades, plus the face dll
        /// itself. "mscorlib" names the core assembly as .NET Framework does. Callers dispose the
        /// context.
        /// </summary>
        static MetadataLoadContext LoadContext(string dll)
        {
            string refs = Metadata("Net48ReferenceAssemblies");
            var paths = Directory.GetFiles(refs, "*.dll").Concat(Directory.GetFiles(Path.Combine(refs, "Facades"), "*.dll")).Append(dll);
            return new MetadataLoadContext(new PathAssemblyResolver(paths), "mscorlib");
        }

        static XmlNode ReadSettings(string path)
        {
            // With a null resolver, loading fetches no external DTDs or entities.
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(path);
            // A file without a Settings root returns null here, and the later indexer call then
            // throws instead of failing an assertion.
            return doc.SelectSingleNode("/Settings")!;
        }

        static string Read(XmlNode settings, string element)
        {
            // The indexer returns the first child element with that name.
            Assert.True(settings[element] != null, "missing element " + element);
            // InnerText joins all nested text, so an empty element gives "".
            return settings[element]!.InnerText;
        }

        [Fact]
        public void SettingsNamesALockFaceThatMainWindowCreates()
        {
            // The value names a folder under LockScreens. For example,
            // BuildingWindows8DemoLockScreen leads to
            // LockScreens\BuildingWindows8DemoLockScreen\LockScreen.dll.
            string face = Read(ReadSettings(Path.Combine(MetroClock, "Settings.xml")), "LockScreen");
            string dll = Path.Combine(LockScreens, face, "LockScreen.dll");
            using var context = LoadContext(dll);
            Assembly assembly = context.LoadFromAssemblyPath(dll);

            // MainWindow looks for a type named LockScreen, then creates "<assembly name>.LockScreen".
            Assert.Contains(assembly.GetTypes(), t => t.Name == "LockScreen");
            // The lookup uses the full name, so an assembly named X must contain X.LockScreen. A
            // LockScreen in another namespace passes the Contains check but fails here.
            Type? type = assembly.GetType(assembly.GetName().Name + ".LockScreen");
            Assert.NotNull(type);
            Assert.True(type!.IsPublic);
            Assert.NotNull(type.GetConstructor(Type.EmptyTypes));
            // The base type is compared by name because it belongs to the metadata context, not to
            // the runtime's own WPF types.
            Assert.Equal("System.Windows.Controls.UserControl", type.BaseType!.FullName);
        }

        [Fact]
        public void LockScreenTabFindsPreviewAuthorAndDescriptionForEveryFace()
        {
            // GetFileName on a directory path returns its last segment, which is the face folder
            // name.
            string[] listed = Directory.GetDirectories(LockScreens).Select(Path.GetFileName).ToArray()!;
            // Both sides are sorted so disk order doesn't matter. Any extra or missing folder
            // fails.
            Assert.Equal(FaceElements.Keys.OrderBy(k => k), listed.OrderBy(k => k));
            foreach (string face in listed)
            {
                string dll = Path.Combine(LockScreens, face, "LockScreen.dll");
                Assert.True(File.Exists(Path.Combine(LockScreens, face, "Preview.jpg")), face);
                using var context = LoadContext(dll);
                var attributes = context.LoadFromAssemblyPath(dll).GetCustomAttributesData();
                // Attributes are matched by full name because the loaded data belongs to the
                // metadata context.
                foreach (var name in new[] { typeof(AssemblyCompanyAttribute).FullName, typeof(AssemblyDescriptionAttribute).FullName })
                {
                    var attribute = attributes.SingleOrDefault(a => a.AttributeType.FullName == name);
                    // A missing attribute gives null through attribute? and the as cast, so
                    // absence and a blank value both fail.
                    Assert.False(string.IsNullOrWhiteSpace(attribute?.ConstructorArguments[0].Value as string), face + ": " + name);
                }
            }
        }

        [Fact]
        public void OutputHoldsEveryFileTheWindowsAndFacesOpen()
        {
            var files = new List<string> { "LockScreen.exe", "MetroClock/Settings.xml", "MetroClock/SideBar/Settings.png" };
            files.AddRange(new[] { "Lock.ico", "Settings.ico", "Info.png", "Error.png" }.Select(f => "MetroClock/Icons/" + f));
            files.AddRange(new[] { "CP1.png", "CP2.png", "CP3.png", "Back.png" }.Select(f => "MetroClock/PatternLock/" + f));
            // Each band yields two battery images. For example, "14" gives Battery/14%.png and
            // Battery/c14%.png, so eight bands give sixteen files per face.
            string[] bands = { "0", "14", "28", "42", "56", "70", "84", "100" };
            foreach (string face in FaceElements.Keys)
            {
                string dir = "MetroClock/LockScreens/" + face + "/";
                files.AddRange(new[] { "LockScreen.dll", "Preview.jpg", "Settings.xml", "Settings/Settings.png", "Accessibility Button/AccessibilityButton.png" }.Select(f => dir + f));
                files.AddRange(bands.SelectMany(b => new[] { dir + "Battery/" + b + "%.png", dir + "Battery/c" + b + "%.png" }));
            }
            // Assert.All reports every missing file, not just the first one.
            Assert.All(files, f => Assert.True(File.Exists(Path.Combine(Output, f)), f));

            // BitmapFrame and BitmapImage decode the icons, so they must be icon files, not renamed pictures.
            foreach (string icon in new[] { "Lock.ico", "Settings.ico" })
                Assert.Equal(new byte[] { 0, 0, 1, 0 }, File.ReadAllBytes(Path.Combine(MetroClock, "Icons", icon)).Take(4));

            // The faces stay in their own folders, out of the program's.
            Assert.Empty(Directory.GetFiles(Output, "*.dll"));
        }

        [Fact]
        public void ProgramSettingsHoldWhatMainWindowSettingsAndPatternLockRead()
        {
            // The five names in the loop are checked only for presence, and Read's return value is
            // dropped.
            XmlNode settings = ReadSettings(Path.Combine(MetroClock, "Settings.xml"));
            foreach (string element in new[] { "BackgroundPath", "RPL", "UsePattern", "BackgroundStretch", "LockScreen" })
                Read(settings, element);
            // MainWindow sets the slide-show timer to Convert.ToInt16(ImageChangeSpeed) * 1000 ms, which must be positive.
            Assert.True(short.Parse(Read(settings, "ImageChangeSpeed")) > 0);
            // PatternLock compares this with sixteen lowercase t/f cells.
            Assert.Matches("^[tf]{16}$", Read(settings, "Pattern"));
        }

        [Fact]
        public void EachFaceSettingsHoldWhatItsLoadSettingsReads()
        {
            // Only elements ending in Size, plus FontOpacity, must parse as positive numbers. For
            // the Demo face these are TimeSize, DateSize, WeekSize and FontOpacity, and a value of
            // 0 fails.
            foreach (var face in FaceElements)
            {
                XmlNode settings = ReadSettings(Path.Combine(LockScreens, face.Key, "Settings.xml"));
                foreach (string element in face.Value)
                    Read(settings, element);
                // Sizes and opacity go through Convert.ToDouble, the colour through ColorConverter.
                foreach (string element in face.Value.Where(e => e.EndsWith("Size") || e == "FontOpacity"))
                    Assert.True(double.Parse(Read(settings, element)) > 0, face.Key + ": " + element);
                // Eight hex digits after # is the #AARRGGBB form, with an alpha channel before
                // red, green and blue.
                Assert.Matches("^#[0-9A-Fa-f]{8}$", Read(settings, "FontColor"));
            }
        }
    }
}
