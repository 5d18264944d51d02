/*
 * Turns packet objects into the bytes of the wire format described below and back again, by
 * reflection over their public instance fields. MakePacket has NkSerializePacket call WriteObject,
 * which walks the fields through WriteArray and WriteValue, recursing into nested types and
 * arrays. It then puts the 6-byte header in front. Reading mirrors this: ReadObject, ReadArray and
 * ReadValue pull bytes through a Reader cursor and throw EndOfPacketException when the buffer runs
 * short. Both directions take field order and fixed array lengths from GetLayout, whose per-type
 * result is cached in a static dictionary shared by every caller.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace PROTOCOL
{
    /// <summary>
    /// The one wire format of the game's packets, shared by the client and any server stand-in.
    /// Numbers are little-endian, chars are 2 bytes (UTF-16 code units), nothing is padded.
    /// A packet on the wire is a 6-byte header, the fields of PROTOCOL.BASE.PacketHeader (int32 size
    /// of the whole packet, header included, then int16 packet id), followed by its body. A body is the public instance fields of the
    /// packet class in declaration order (base class fields first):
    /// bool 1 byte; byte/sbyte 1; short/ushort/char 2; int/uint/float 4; long/ulong/double 8;
    /// an enum as its underlying type; a nested class or struct as its own fields; an array as
    /// exactly as many elements as the field's pre-allocated array holds (a shorter value is
    /// padded with zeros, a longer one cut); an array the class does not pre-allocate, and a
    /// string, as an int32 count followed by the elements (a string's elements are chars); an
    /// array of more than one dimension as its elements in row-major order ([0,0], [0,1], ...).
    /// Fields marked [NonSerialized] stay off the wire.
    /// </summary>
    public static class NkPacketFormat
    {
        /// <summary>
        /// 4 bytes of int32 size plus 2 bytes of int16 id.
        /// </summary>
        public const int HEADER_SIZE = 6;
        // A size beyond this is taken as a broken stream, not as a packet.
        public const int MAX_PACKET_SIZE = 16 * 1024 * 1024;

        public static void WriteHeader(byte[] buffer, int offset, int packetSize, int packetID)
        {
            BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(buffer, offset, 4), packetSize);
            // Only the low 16 bits of packetID fit in the int16 slot of the header.
            BinaryPrimitives.WriteInt16LittleEndian(new Span<byte>(buffer, offset + 4, 2), (short)packetID);
        }

        /// <summary>
        /// Reads a header at offset; false when the size it gives cannot be a packet.
        /// </summary>
        public static bool ReadHeader(byte[] buffer, int offset, out int packetSize, out int packetID)
        {
            packetSize = BinaryPrimitives.ReadInt32LittleEndian(new ReadOnlySpan<byte>(buffer, offset, 4));
            packetID = BinaryPrimitives.ReadInt16LittleEndian(new ReadOnlySpan<byte>(buffer, offset + 4, 2));
            // The size counts the header too, so 6 is a packet with an empty body; anything
            // smaller, including negative sizes, cannot hold even the header.
            return packetSize >= HEADER_SIZE && packetSize <= MAX_PACKET_SIZE;
        }

        /// <summary>
        /// Header and body of one packet, ready for the socket: its struct, then the records that
        /// follow it (a list's entries).
        /// </summary>
        public static byte[] MakePacket(int packetID, object packet, params object[] records)
        {
            NkSerializePacket kSerialize = new NkSerializePacket();
            if (packet != null)
            {
                // A null packet adds nothing, so the body then holds only the records.
                kSerialize.PutPacket(packet);
            }
            // Records follow back to back with no count in front of them, so the reader has to
            // know how many to expect.
            foreach (object record in records)
                kSerialize.PutPacket(record);
            byte[] body = kSerialize.ToArray();
            byte[] result = new byte[HEADER_SIZE + body.Length];
            // The size written is the full length, header included: a 10-byte body gives a size of
            // 16.
            WriteHeader(result, 0, result.Length, packetID);
            Buffer.BlockCopy(body, 0, result, HEADER_SIZE, body.Length);
            return result;
        }

        //-------------------------------------------------------------------------------------------
        // Field layout of a packet class, read once per type.
        internal class FieldLayout
        {
            public FieldInfo Field;
            // Wire length of an array field, from the pre-allocated array; -1 when the class leaves
            // the field null, and the array then travels with its count.
            public int FixedLength;
        }

        static readonly Dictionary<Type, FieldLayout[]> s_kLayouts = new Dictionary<Type, FieldLayout[]>();

        internal static FieldLayout[] GetLayout(Type type)
        {
            // The cache is static and shared, so the lock keeps two threads that first meet the
            // same type from both building it; Dictionary.Add would throw on the second.
            lock (s_kLayouts)
            {
                FieldLayout[] layout;
                if (s_kLayouts.TryGetValue(type, out layout))
                {
                    return layout;
                }

                List<Type> kHierarchy = new List<Type>();
                // Walks up to, but not including, object or ValueType; Insert(0) puts the base
                // class first, as the wire order needs.
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    kHierarchy.Insert(0, t);
                }

                // A real instance, built through its constructor (non-public ones allowed), so
                // field initializers run and show which arrays the class pre-allocates.
                object template = CreateInstance(type);
                List<FieldLayout> kFields = new List<FieldLayout>();
                foreach (Type t in kHierarchy)
                {
                    FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    // Metadata order is declaration order.
                    Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                    foreach (FieldInfo fi in fields)
                    {
                        if (fi.IsNotSerialized)
                        {
                            continue;
                        }
                        // FixedLength starts at -1, so every non-array field and every array left
                        // null is counted or plain.
                        FieldLayout kLayout = new FieldLayout();
                        kLayout.Field = fi;
                        kLayout.FixedLength = -1;
                        if (fi.FieldType.IsArray)
                        {
                            Array preset = fi.GetValue(template) as Array;
                            if (preset != null)
                            {
                                // For example, a field initialized to new int[5] always travels as
                                // exactly 5 ints, with no count.
                                kLayout.FixedLength = preset.Length;
                            }
                        }
                        kFields.Add(kLayout);
                    }
                }

                layout = kFields.ToArray();
                s_kLayouts.Add(type, layout);
                return layout;
            }
        }

        internal static object CreateInstance(Type type)
        {
            return Activator.CreateInstance(type, true);
        }

        //-------------------------------------------------------------------------------------------
        // Writing.
        internal static void WriteObject(BinaryWriter writer, Type type, object value)
        {
            if (value == null)
            {
                // A null object is written as a freshly constructed one, so the reader still finds
                // every byte it expects.
                value = CreateInstance(type);
            }
            foreach (FieldLayout kLayout in GetLayout(type))
            {
                object fieldValue = kLayout.Field.GetValue(value);
                if (kLayout.Field.FieldType.IsArray)
                {
                    // FixedLength decides between a fixed run of elements and a counted one.
                    WriteArray(writer, kLayout.Field.FieldType.GetElementType(), fieldValue as Array, kLayout.FixedLength);
                }
                else
                {
                    WriteValue(writer, kLayout.Field.FieldType, fieldValue);
                }
            }
        }

        static void WriteArray(BinaryWriter writer, Type elementType, Array value, int fixedLength)
        {
            int count = fixedLength;
            if (count < 0)
            {
                count = (value == null) ? 0 : value.Length;
                // The int32 count is written only for arrays without a pre-allocated length; a
                // null array then goes out as count 0.
                writer.Write(count);
            }
            int have = (value == null) ? 0 : value.Length;
            for (int i = 0; i < count; ++i)
            {
                // Past the value's own elements the slot is null. Value types become their
                // default, and null objects are constructed in WriteObject. With fixed length 4
                // and a 2-element value, two defaults follow; with a 6-element value, only the
                // first 4 go out.
                object element = (i < have) ? GetElement(value, i) : null;
                if (element == null && elementType.IsValueType)
                {
                    element = Activator.CreateInstance(elementType);
                }
                if (elementType.IsArray)
                {
                    // Inner arrays of a jagged array have no template length, so they always carry
                    // their own count.
                    WriteArray(writer, elementType.GetElementType(), element as Array, -1);
                }
                else
                {
                    WriteValue(writer, elementType, element);
                }
            }
        }

        // Element i of an array counted in row-major order, whatever its number of dimensions.
        static object GetElement(Array array, int i)
        {
            return (array.Rank == 1) ? array.GetValue(i) : array.GetValue(Indices(array, i));
        }

        static void SetElement(Array array, int i, object element)
        {
            if (array.Rank == 1)
            {
                array.SetValue(element, i);
            }
            else
            {
                array.SetValue(element, Indices(array, i));
            }
        }

        /// <summary>
        /// Splits a flat row-major index into one index per dimension, last dimension first. For a
        /// [2,3] array and i = 4: d = 1 gives 4 % 3 = 1 and i becomes 1, then d = 0 gives 1 % 2 =
        /// 1, so the result is [1,1].
        /// </summary>
        static int[] Indices(Array array, int i)
        {
            int[] indices = new int[array.Rank];
            for (int d = array.Rank - 1; d >= 0; --d)
            {
                int length = array.GetLength(d);
                indices[d] = i % length;
                i /= length;
            }
            return indices;
        }

        static void WriteValue(BinaryWriter writer, Type type, object value)
        {
            // An enum goes out as its underlying integer type, e.g. a byte-based enum as 1 byte.
            if (type.IsEnum)
            {
                Type underlying = Enum.GetUnderlyingType(type);
                WriteValue(writer, underlying, Convert.ChangeType(value, underlying));
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                // True is 1 and false is 0, one byte each.
                case TypeCode.Boolean: writer.Write((byte)((bool)value ? 1 : 0)); return;
                case TypeCode.Byte: writer.Write((byte)value); return;
                case TypeCode.SByte: writer.Write((sbyte)value); return;
                case TypeCode.Int16: writer.Write((short)value); return;
                case TypeCode.UInt16: writer.Write((ushort)value); return;
                // Written as ushort because BinaryWriter.Write(char) encodes through the writer's
                // encoding (UTF-8 by default) and would not always give 2 bytes.
                case TypeCode.Char: writer.Write((ushort)(char)value); return;
                case TypeCode.Int32: writer.Write((int)value); return;
                case TypeCode.UInt32: writer.Write((uint)value); return;
                case TypeCode.Int64: writer.Write((long)value); return;
                case TypeCode.UInt64: writer.Write((ulong)value); return;
                case TypeCode.Single: writer.Write((float)value); return;
                case TypeCode.Double: writer.Write((double)value); return;
                case TypeCode.String:
                    {
                        // Null travels as an empty string. The count is in UTF-16 code units, not
                        // bytes, and Encoding.Unicode gives little-endian pairs: "ab" becomes
                        // count 2 followed by 4 bytes. BinaryWriter.Write(string) would instead
                        // write a 7-bit-encoded byte length over UTF-8.
                        string text = (string)value ?? string.Empty;
                        writer.Write(text.Length);
                        writer.Write(Encoding.Unicode.GetBytes(text));
                        return;
                    }
            }
            // The remaining primitives (IntPtr, UIntPtr) and decimal have no case above; they are
            // refused rather than walked as objects with fields.
            if (type.IsPrimitive || type == typeof(decimal))
            {
                throw new NotSupportedException("packet field type " + type);
            }
            // Any other type is a nested class or struct, written field by field.
            WriteObject(writer, type, value);
        }

        //-------------------------------------------------------------------------------------------
        // Reading.
        internal class EndOfPacketException : Exception
        {
        }

        /// <summary>
        /// A forward-only cursor over one packet's bytes; Position is the next unread byte.
        /// </summary>
        internal class Reader
        {
            public byte[] Buffer;
            public int Position;

            public ReadOnlySpan<byte> Take(int count)
            {
                // The check subtracts instead of adding Position + count, so a huge count cannot
                // overflow past it.
                if (count < 0 || Buffer.Length - Position < count)
                {
                    throw new EndOfPacketException();
                }
                // The span points into Buffer itself; nothing is copied.
                ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(Buffer, Position, count);
                Position += count;
                return span;
            }
        }

        internal static object ReadObject(Reader reader, Type type, object target)
        {
            if (target == null)
            {
                // With no target a new instance is filled; a given target is filled in place.
                target = CreateInstance(type);
            }
            foreach (FieldLayout kLayout in GetLayout(type))
            {
                Type fieldType = kLayout.Field.FieldType;
                if (fieldType.IsArray)
                {
                    Array existing = kLayout.Field.GetValue(target) as Array;
                    Array filled = ReadArray(reader, fieldType.GetElementType(), existing, kLayout.FixedLength);
                    // An existing array of the right length is reused and filled in place, so the
                    // field is set only when a new array was made.
                    if (!ReferenceEquals(existing, filled))
                    {
                        kLayout.Field.SetValue(target, filled);
                    }
                }
                else if (IsLeaf(fieldType))
                {
                    kLayout.Field.SetValue(target, ReadValue(reader, fieldType, null));
                }
                else
                {
                    // A class field that already holds an object is refilled in place. A struct
                    // field is read into a new boxed instance, which SetValue copies into the
                    // target.
                    object nested = ReadValue(reader, fieldType, fieldType.IsValueType ? null : kLayout.Field.GetValue(target));
                    kLayout.Field.SetValue(target, nested);
                }
            }
            return target;
        }

        static bool IsLeaf(Type type)
        {
            return type.IsEnum || type.IsPrimitive || type == typeof(string);
        }

        static Array ReadArray(Reader reader, Type elementType, Array existing, int fixedLength)
        {
            int count = fixedLength;
            if (count < 0)
            {
                // A count above the bytes left is refused before Array.CreateInstance, so a broken
                // count near int.MaxValue cannot make a huge allocation.
                count = BinaryPrimitives.ReadInt32LittleEndian(reader.Take(4));
                if (count < 0 || count > reader.Buffer.Length - reader.Position)
                {
                    throw new EndOfPacketException();
                }
            }
            Array array = existing;
            // The array is replaced only when its length differs from the count read.
            if (array == null || array.Length != count)
            {
                array = Array.CreateInstance(elementType, count);
            }
            for (int i = 0; i < count; ++i)
            {
                if (elementType.IsArray)
                {
                    // Inner arrays of a jagged array are always read with their own count,
                    // matching WriteArray.
                    SetElement(array, i, ReadArray(reader, elementType.GetElementType(), null, -1));
                }
                else
                {
                    // Elements that are class objects already in the array are refilled in place;
                    // leaves and structs are read fresh.
                    object current = (IsLeaf(elementType) || elementType.IsValueType) ? null : GetElement(array, i);
                    SetElement(array, i, ReadValue(reader, elementType, current));
                }
            }
            return array;
        }

        static object ReadValue(Reader reader, Type type, object target)
        {
            if (type.IsEnum)
            {
                object raw = ReadValue(reader, Enum.GetUnderlyingType(type), null);
                // The underlying integer is turned back into the enum type; values with no named
                // member pass through unchanged.
                return Enum.ToObject(type, raw);
            }
            switch (Type.GetTypeCode(type))
            {
                // Any nonzero byte reads as true, not only 1.
                case TypeCode.Boolean: return reader.Take(1)[0] != 0;
                case TypeCode.Byte: return reader.Take(1)[0];
                case TypeCode.SByte: return (sbyte)reader.Take(1)[0];
                case TypeCode.Int16: return BinaryPrimitives.ReadInt16LittleEndian(reader.Take(2));
                case TypeCode.UInt16: return BinaryPrimitives.ReadUInt16LittleEndian(reader.Take(2));
                case TypeCode.Char: return (char)BinaryPrimitives.ReadUInt16LittleEndian(reader.Take(2));
                case TypeCode.Int32: return BinaryPrimitives.ReadInt32LittleEndian(reader.Take(4));
                case TypeCode.UInt32: return BinaryPrimitives.ReadUInt32LittleEndian(reader.Take(4));
                case TypeCode.Int64: return BinaryPrimitives.ReadInt64LittleEndian(reader.Take(8));
                case TypeCode.UInt64: return BinaryPrimitives.ReadUInt64LittleEndian(reader.Take(8));
                case TypeCode.Single: return BinaryPrimitives.ReadSingleLittleEndian(reader.Take(4));
                case TypeCode.Double: return BinaryPrimitives.ReadDoubleLittleEndian(reader.Take(8));
                case TypeCode.String:
                    {
                        int length = BinaryPrimitives.ReadInt32LittleEndian(reader.Take(4));
                        // The length is in chars of 2 bytes each, so with 5 bytes left at most 2
                        // chars fit. The bound also keeps length * 2 below from overflowing.
                        if (length < 0 || length > (reader.Buffer.Length - reader.Position) / 2)
                        {
                            throw new EndOfPacketException();
                        }
                        return Encoding.Unicode.GetString(reader.Take(length * 2));
                    }
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                throw new NotSupportedException("packet field type " + type);
            }
            // Nested class or struct: read field by field into target, or into a new instance when
            // target is null.
            return ReadObject(reader, type, target);
        }
    }
}
