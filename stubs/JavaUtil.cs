// Replacement for the framework's java.util.Vector: a List of objects with the Java method names.
using System.Collections.Generic;

namespace java.util {
    public class Vector : List<object> {
        public Vector() {
        }

        public void AddElement(object obj) {
            Add(obj);
        }

        public object ElementAt(int index) {
            return this[index];
        }

        public void SetElementAt(object obj, int index) {
            this[index] = obj;
        }

        public void InsertElementAt(object obj, int index) {
            Insert(index, obj);
        }

        public void RemoveAllElements() {
            Clear();
        }

        public int Size() {
            return Count;
        }

        /// <summary>
        /// An empty vector throws InvalidOperationException here, where Java's Vector.firstElement
        /// throws NoSuchElementException.
        /// </summary>
        public object FirstElement() {
            if (Count == 0) {
                throw new System.InvalidOperationException("Vector is empty");
            }
            return this[0];
        }

        public bool RemoveElement(object obj) {
            return Remove(obj);
        }
    }
}
