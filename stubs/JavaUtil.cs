// Replacement for the framework's java.util.Vector: a List with the Java method names.
using System.Collections.Generic;

namespace java.util {
    public class Vector<T> : List<T> {
        public Vector() {
        }

        public void AddElement(T obj) {
            Add(obj);
        }

        public T ElementAt(int index) {
            return this[index];
        }

        public void SetElementAt(T obj, int index) {
            this[index] = obj;
        }

        public void InsertElementAt(T obj, int index) {
            Insert(index, obj);
        }

        public void RemoveAllElements() {
            Clear();
        }

        public int Size() {
            return Count;
        }

        public T FirstElement() {
            if (Count == 0) {
                throw new System.InvalidOperationException("Vector is empty");
            }
            return this[0];
        }

        public bool RemoveElement(T obj) {
            return Remove(obj);
        }
    }

    public class Vector : Vector<object> {
        public Vector() {
        }
    }
}
