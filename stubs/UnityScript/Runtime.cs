// Stand-in for the script runtime that the scripts were compiled against (Boo.Lang and
// UnityScript.Lang): the duck-typing marker and the dynamic Array.
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    public class DuckTypedAttribute : System.Attribute { }
}

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public int length => items.Count;

        public object this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public int Push(object value)
        {
            items.Add(value);
            return items.Count;
        }

        public void RemoveAt(int index) => items.RemoveAt(index);

        public IEnumerator GetEnumerator() => items.ToArray().GetEnumerator();
    }
}
