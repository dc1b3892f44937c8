using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Metadata.Tests
{
    /// <summary>
    /// Calls the metadata provider as the host does, through its COM interfaces. The provider
    /// embeds those interfaces (NoPIA), so the compiler hides them from the tests: they are
    /// reached by name.
    /// </summary>
    public sealed class ComObject
    {
        private static readonly Assembly PROVIDER_ASSEMBLY = typeof(QUAREVIA.MetadataProvider.MetadataProvider).Assembly;

        public ComObject(object target)
        {
            Target = target;
        }

        public object Target { get; private set; }

        /// <summary>A type of the provider's embedded DotNetComponentsLib.</summary>
        public static Type TypeOf(string name)
        {
            return PROVIDER_ASSEMBLY.GetType("DotNetComponentsLib." + name, true);
        }

        /// <summary>A DotNetComponentsLib structure with the given fields.</summary>
        public static object Structure(string name, params object[] fieldsAndValues)
        {
            Type type = TypeOf(name);
            object value = Activator.CreateInstance(type);
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                FieldInfo field = type.GetField((string)fieldsAndValues[i]);
                object fieldValue = fieldsAndValues[i + 1];
                field.SetValue(value, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, fieldValue) : fieldValue);
            }

            return value;
        }

        /// <summary>A field of a DotNetComponentsLib structure.</summary>
        public static object Field(object structure, string name)
        {
            return structure.GetType().GetField(name).GetValue(structure);
        }

        /// <summary>Calls <paramref name="method"/> of the interface that declares it; out arguments come back in <paramref name="arguments"/>.</summary>
        public object Call(string method, object[] arguments)
        {
            MethodInfo info = Target.GetType().GetInterfaces()
                .Select(type => type.GetMethod(method))
                .First(candidate => candidate != null);
            return info.Invoke(Target, arguments);
        }

        public object Call(string method, params object[][] unused)
        {
            return Call(method, new object[0]);
        }

        /// <summary>The instruments an instrument info request got.</summary>
        public object[] InstrumentInfos()
        {
            var arguments = new object[1];
            IntPtr data;
            try
            {
                data = (IntPtr)Call("GetData", arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException is MarshalDirectiveException)
            {
                // Mono can't lay out the DateTime field of InstrumentInfo for the host, so the
                // instruments GetData would pack are read from the request itself.
                return instrumentsOfRequest();
            }

            Type type = TypeOf("InstrumentInfo");
            int size = Marshal.SizeOf(type);
            return Enumerable.Range(0, (int)arguments[0]).Select(i => Marshal.PtrToStructure(data + i * size, type)).ToArray();
        }

        private object[] instrumentsOfRequest()
        {
            const BindingFlags FIELD = BindingFlags.Instance | BindingFlags.NonPublic;
            FieldInfo instruments = Target.GetType().GetField("_instruments", FIELD);
            if (instruments != null)
            {
                var values = (System.Collections.IEnumerable)instruments.FieldType.GetProperty("Values").GetValue(instruments.GetValue(Target));
                return values.Cast<object>().ToArray();
            }

            object state = Target.GetType().GetField("_requestState", FIELD).GetValue(Target);
            return ((Array)state.GetType().GetProperty("Data").GetValue(state)).Cast<object>().ToArray();
        }
    }
}
