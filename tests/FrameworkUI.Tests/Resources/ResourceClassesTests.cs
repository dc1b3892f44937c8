/*
 * Loads each .dll or .exe whose name starts with the searched prefix anywhere under the test
 * directory. In every assembly it finds each type that declares its own static ResourceManager
 * property of that exact type, as generated strongly typed resource classes do. For each such
 * class it asks the manager for the invariant-culture resource set, so a missing embedded set
 * surfaces as an exception. It then reads every other static non-indexed property, and a null
 * value counts as a missing entry. Failures are collected rather than asserted one by one, so a
 * single run reports every broken class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using NUnit.Framework;

namespace FrameworkUI.Tests.Resources
{
    /// <summary>
    /// The strongly typed resource classes of the installed client (bin/ and its program folders)
    /// read their entries by name from a resource set embedded in their own assembly.
    /// </summary>
    [TestFixture]
    public class ResourceClassesTests
    {
        [Test]
        public void EveryResourceClassFindsItsSetAndEveryEntryItReads()
        {
            string bin = TestContext.CurrentContext.TestDirectory;
            var failures = new List<string>();
            int classes = 0;

            // The file pattern matches any extension, so the filter keeps only .dll and .exe,
            // ignoring case; other files with the same prefix are skipped.
            foreach (string file in Directory.GetFiles(bin, "QUAREVIA.*", SearchOption.AllDirectories)
                .Where(f => f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // When some types cannot load, the exception still carries the ones that did,
                    // with nulls for the rest, so those are checked instead of skipping the whole
                    // assembly.
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                catch (BadImageFormatException)
                {
                    // A file that is not a loadable assembly is skipped.
                    continue;
                }

                foreach (Type type in types)
                {
                    PropertyInfo managerProperty = type.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                    if (managerProperty == null || managerProperty.PropertyType != typeof(ResourceManager) || managerProperty.DeclaringType != type)
                        continue;

                    classes++;
                    try
                    {
                        var manager = (ResourceManager)managerProperty.GetValue(null);
                        // With tryParents set, this throws MissingManifestResourceException when
                        // no embedded set can be found for the class.
                        manager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
                        // The two infrastructure properties are skipped, and indexed properties
                        // are excluded because GetValue(null) cannot read them.
                        foreach (PropertyInfo entry in type.GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                            .Where(p => p.Name != "ResourceManager" && p.Name != "Culture" && p.GetIndexParameters().Length == 0))
                        {
                            if (entry.GetValue(null) == null)
                                failures.Add(type.FullName + "." + entry.Name + ": no entry");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reflection wraps an exception thrown by a getter in
                        // TargetInvocationException; unwrapping it reports the real cause, such as
                        // a missing resource set.
                        Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                        failures.Add(type.FullName + ": " + inner.GetType().Name + " " + inner.Message);
                    }
                }
            }

            // More than twenty classes must be found, so a wrong or empty search folder cannot
            // pass with zero failures.
            Assert.Greater(classes, 20);
            CollectionAssert.IsEmpty(failures);
        }
    }
}
