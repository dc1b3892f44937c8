/*
 * Turns a separator-delimited text resource embedded in this assembly into a list of objects, one
 * per data line. getResourceLines loads the resource and drops its header and blank lines;
 * ReadResources splits each line into fields and maps field i to parameter i of the target type's
 * single public constructor, using tryToConvertToType for each value and createInstance to call
 * the constructor. Check failures go through QUAREVIAUtils.Verify with a message naming the
 * offending line, field or resource.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.Service.ColumnManager.MetaData
{
    /// <summary>
    /// The ResourcesUtility class provides set of methods for creation of complex objects
    /// from resouces stored in current assembly.
    /// </summary>
    public static class ResourcesUtility
    {
        #region Public methods

        /// <summary>
        /// Reads resource file, converts them to array of assambly description strings
        /// and valiudaes them according to provided delegate.
        /// </summary>
        /// <typeparam name="T">Type of object with resources are converted.</typeparam>
        /// <param name="resourceName">Name of csv resource.</param>
        /// <param name="separator">
        /// Resource character separator between names. Tabulation is used by default.
        /// </param>
        /// <param name="elementsSeparator">
        /// Separator character between elements of complex array-parametes.
        /// Sharp is used by default.
        /// </param>
        /// <returns>
        /// Array of stings where each element corresponds to the assembly description string.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="resourceName"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="resourceName"/> is empty.</exception>
        public static IList<T> ReadResources<T>(string resourceName, char separator = '\t', char elementsSeparator = '#')
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(resourceName, "resourceName");
            QUAREVIAUtils.VerifyArgumentNotNull(separator, "separator");

            // GetConstructors returns public instance constructors only, and exactly one is
            // required. Optional parameters count too, so a line must supply a field for each of
            // them, even if that field is empty.
            ConstructorInfo[] constructors = typeof(T).GetConstructors();
            QUAREVIAUtils.Verify(constructors.Length == 1, "Type {0} shall have only one constructor.", typeof(T));
            ConstructorInfo constructor = constructors[0];
            ParameterInfo[] parameters = constructor.GetParameters();
            QUAREVIAUtils.Verify(parameters.Length != 0, "Type {0} shall have constructor with parameters.", typeof(T));

            List<T> resourcesList = new List<T>();
            foreach (string resourceLine in getResourceLines(resourceName))
            {
                // Splitting is a plain Split on the separator with no special handling of quotes,
                // and the resulting field count must equal the parameter count exactly.
                string[] resourceNames = resourceLine.Split(separator);
                QUAREVIAUtils.Verify(resourceNames.Length == parameters.Length,
                    "Line {0} in resource {1} has wrong number of parameters.", resourceLine, resourceName);

                object[] constructorInputParameters = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    object convertedParameter;
                    // A false result here covers both a missing converter and any exception thrown
                    // during conversion, since tryToConvertToType catches everything.
                    QUAREVIAUtils.Verify(tryToConvertToType(resourceNames[i], parameters[i].ParameterType, elementsSeparator, out convertedParameter),
                        "Parameter {0} cannot be converted to type {1}", resourceNames[i], parameters[i].ParameterType);
                    constructorInputParameters[i] = convertedParameter;
                }

                T element = createInstance<T>(constructor, constructorInputParameters);
                QUAREVIAUtils.VerifyNotNull(element, "Instance cannot be created.");
                resourcesList.Add(element);
            }

            return resourcesList;
        }

        #endregion

        #region Private methods

        private static bool tryToConvertToType(string parameter, Type parameterType, char elementsSeparator, out object convertedParameter)
        {
            // Whitespace is trimmed, then surrounding quotes, then whitespace again, so a field
            // such as  "  abc "  yields abc.
            parameter = StringUtil.Trim(parameter);
            parameter = parameter.Trim('"');
            parameter = StringUtil.Trim(parameter);

            convertedParameter = null;
            System.ComponentModel.TypeConverter typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(parameterType);
            if (typeConverter == null)
            {
                return false;
            }

            try
            {
                // An empty field becomes the default value for value types, e.g. 0 for int, and
                // stays null for reference types such as string or arrays; it still counts as a
                // successful conversion.
                if (string.IsNullOrEmpty(parameter))
                {
                    if (parameterType.IsValueType)
                    {
                        convertedParameter = Activator.CreateInstance(parameterType);
                    }
                }
                else if (parameterType.IsArray)
                {
                    // Array fields are split by elementsSeparator and each element converted with
                    // the element type's converter; empty elements keep their default, e.g.
                    // "1#2##4" for int[] gives {1, 2, 0, 4}.
                    string[] parameterElements = parameter.Split(elementsSeparator);

                    System.ComponentModel.TypeConverter elementTypeConverter = System.ComponentModel.TypeDescriptor.GetConverter(parameterType.GetElementType());
                    convertedParameter = Activator.CreateInstance(parameterType, parameterElements.Length);
                    for (int i = 0; i < parameterElements.Length; i++)
                    {
                        string element = parameterElements[i];
                        if (!string.IsNullOrEmpty(element))
                        {
                            ((Array)convertedParameter).SetValue(elementTypeConverter.ConvertFromInvariantString(element), i);
                        }
                    }
                }
                else
                {
                    // Invariant-culture conversion keeps values such as 1.5 independent of the
                    // machine's locale.
                    convertedParameter = typeConverter.ConvertFromInvariantString(parameter);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Constructor exceptions arrive wrapped in TargetInvocationException, and only the inner
        /// exception's message is passed to Verify; default(T) is returned only if Verify returns
        /// without throwing.
        /// </summary>
        private static T createInstance<T>(ConstructorInfo constructor, object[] constructorInputParameters)
        {
            try
            {
                return (T)constructor.Invoke(constructorInputParameters);
            }
            catch (TargetInvocationException ex)
            {
                QUAREVIAUtils.Verify(false, "Cannot create instance: {0}", ex.InnerException.Message);
            }

            return default(T);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Streams will be disposed later.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static IEnumerable<string> getResourceLines(string resourceName)
        {
            List<string> lines = new List<string>();
            try
            {
                Assembly currAssembly = Assembly.GetExecutingAssembly();
                string assemblyName = currAssembly.GetName().Name;

                // Embedded resources are looked up as assembly name + ".Resources." +
                // resourceName, e.g. Columns.csv in assembly Foo is read from
                // Foo.Resources.Columns.csv.
                string resourcePath = string.Format("{0}.Resources.{1}", assemblyName, resourceName);

                using (Stream resourceStream = currAssembly.GetManifestResourceStream(resourcePath))
                {
                    if (resourceStream == null)
                    {
                        QUAREVIAUtils.Verify(false, "Resource {0} is not found.", resourceName);
                        return lines;
                    }
                    using (StreamReader resourceReader = new StreamReader(resourceStream))
                    {
                        // The first line is a header and is always discarded; a resource with no
                        // lines yields an empty list.
                        if (resourceReader.ReadLine() == null) // skip cvs header
                        {
                            return lines;
                        }
                        while (true)
                        {
                            string line = resourceReader.ReadLine();
                            if (line == null)
                            {
                                break;
                            }
                            // Only fully empty lines are skipped; a line of spaces is kept and
                            // must then pass the field count check like any other line.
                            if (line != string.Empty)
                            {
                                lines.Add(line);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while opening or reading the resource is reported through Verify
                // with the resource name and the exception message.
                QUAREVIAUtils.Verify(false, "Resource {0} could not be loaded: {1}.", resourceName, ex.Message);
            }

            return lines;
        }

        #endregion
    }
}
