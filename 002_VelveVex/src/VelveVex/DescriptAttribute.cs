/*
 * Attaches a read-only description string to a member; path-function properties use it to label
 * their settings.
 */
using System;

namespace VelveVex
{
    /// <summary>
    /// 필드에 설명 텍스트 달기
    /// </summary>
    internal class DescriptAttribute : Attribute
    {
        private string mText;

        public DescriptAttribute(string desc)
        {
            mText = desc;
        }

        public string Text
        {
            get { return mText; }
        }
    }
}
