/*
 * Holds a single type, set at construction and read-only afterwards through MarkedType.
 */
using System;

namespace Zenject
{
    public class ValidationMarker
    {
        public ValidationMarker(Type markedType)
        {
            MarkedType = markedType;
        }

        public Type MarkedType
        {
            get;
            private set;
        }
    }
}
