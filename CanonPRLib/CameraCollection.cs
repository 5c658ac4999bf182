/*
 * Read-only ICollection<Camera> over a camera array passed in at construction and held by
 * reference, so later changes to that array show through. Indexing, Count and CopyTo go straight
 * to the array, and enumeration hands the same array to a private enumerator that walks it by
 * position. Add, Remove and Clear can be reached only through an ICollection<Camera> reference,
 * and they always throw.
 */
using System;
using System.Collections.Generic;

namespace CanonPRLib
{
    class CameraCollection : ICollection<Camera>
    {
        // Fields
        private Camera[] _cameras;

        // Methods
        public CameraCollection(Camera[] Cameras)
        {
            _cameras = Cameras;
        }

        public IEnumerator<Camera> GetEnumerator()
        {
            return new CameraCollectionEnumerator(_cameras);
        }

        public Camera this[int Index]
        {
            get
            {
                return _cameras[Index];
            }
        }

        public int Count
        {
            get
            {
                // GetLength(0) of a one-dimensional array is its length; a null array throws
                // NullReferenceException here.
                return _cameras.GetLength(0);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public bool Contains(Camera Item)
        {
            return false;
        }

        public void CopyTo(Camera[] Array, int Index)
        {
            _cameras.CopyTo(Array, Index);
        }

        /// <summary>
        /// Explicit implementation keeps the mutators off the class's own surface, and IsReadOnly
        /// reports true to match.
        /// </summary>
        void ICollection<Camera>.Add(Camera Item)
        {
            throw new InvalidOperationException("Collection is read only");
        }

        bool ICollection<Camera>.Remove(Camera Item)
        {
            throw new InvalidOperationException("Collection is read only");
        }

        void ICollection<Camera>.Clear()
        {
            throw new InvalidOperationException("Collection is read only");
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Nested Types
        private class CameraCollectionEnumerator : IEnumerator<Camera>
        {
            // Fields
            private Camera[] _cameras;
            /// <summary>
            /// Starts at -1, before the first element, so reading Current before the first MoveNext
            /// indexes -1 and throws IndexOutOfRangeException.
            /// </summary>
            private int _pos;

            // Methods
            public CameraCollectionEnumerator(Camera[] Cameras)
            {
                _cameras = Cameras;
                _pos = -1;
            }

            #region IDisposable Members
            /// <summary>
            /// Nothing is held that needs releasing, so the body is empty.
            /// </summary>
            protected virtual void Dispose(Boolean disposing)
            {
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion

            public Camera Current
            {
                get
                {
                    return _cameras[_pos];
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            public bool MoveNext()
            {
                // With two cameras, successive calls move to positions 0, 1 and 2 and return true,
                // true, then false.
                _pos = _pos + 1;
                return (_pos < _cameras.GetLength(0));
            }

            public void Reset()
            {
                _pos = -1;
            }
        }
        #endregion
    }
}
