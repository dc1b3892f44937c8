// Replacement of ADODB, Microsoft's record-set library (what part 017 calls). The fields (columns) of a
// recordset; a field's value is the one of the recordset's current row.
using System;
using System.Collections.Generic;

namespace ADODB
{
    /// <summary>The fields of a recordset, in column order.</summary>
    public class Fields
    {
        private readonly Recordset _recordset;
        private readonly List<Field> _fields = new List<Field>();

        internal Fields(Recordset recordset)
        {
            _recordset = recordset;
        }

        public int Count => _fields.Count;

        public Field this[int index] => _fields[index];

        public Field this[string name]
        {
            get
            {
                var field = _fields.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                    throw new ArgumentException(string.Format("The recordset has no field '{0}'.", name), nameof(name));
                return field;
            }
        }

        internal void Clear() => _fields.Clear();

        /// <summary>Adds a field; only while the recordset has no rows.</summary>
        public void Append(string name)
        {
            _recordset.VerifyNoRows();
            _fields.Add(new Field(_recordset, _fields.Count, name));
        }
    }

    /// <summary>A field (column) of a recordset.</summary>
    public class Field
    {
        private readonly Recordset _recordset;
        private readonly int _index;

        internal Field(Recordset recordset, int index, string name)
        {
            _recordset = recordset;
            _index = index;
            Name = name;
        }

        public string Name { get; }

        /// <summary>The value of this field in the current row.</summary>
        public object Value
        {
            get => _recordset.GetCurrentValue(_index);
            set => _recordset.SetCurrentValue(_index, value);
        }
    }
}
