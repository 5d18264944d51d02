/*
 * Holds a single 16-bit message type value and nothing else.
 */
using UnityEngine;
using PROTOCOL.COMMON;
using GAME;

namespace PROTOCOL
{
	public class MESSAGE_HEADER
	{
		public short i16Type;
		public MESSAGE_HEADER() { }
	}
} // namespace PROTOCOL
