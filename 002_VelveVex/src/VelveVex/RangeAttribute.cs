/*
 * Attribute carrying a minimum and maximum for a property, read by PathFunc.GetRange and internal
 * to its assembly. The float.MinValue and float.MaxValue initialisers are always replaced, since
 * the only constructor assigns both fields.
 */
namespace VelveVex
{
    using System;

    //-------------------------------------------------------------------------
    class RangeAttribute : Attribute
    {
        float mMin = float.MinValue;
        float mMax = float.MaxValue;

        //---------------------------------------------------------------------
        public RangeAttribute(float min, float max)
        {
            mMin = min;
            mMax = max;
        }

        //---------------------------------------------------------------------
        public float Min
        {
            get { return mMin; }
        }

        //---------------------------------------------------------------------
        public float Max
        {
            get { return mMax; }
        }
    }
}
