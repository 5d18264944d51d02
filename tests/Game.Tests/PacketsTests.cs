using System;
using System.Collections;
using System.Reflection;
using PROTOCOL;
using PROTOCOL.GAME;
using Xunit;

public class PacketsTests
{
	[Fact]
	public void ABattleResultKeepsEachPlayersNicknameInItsOwnSlot()
	{
		// The battle viewer copies 21 characters per player into the two-dimensional field.
		GS_PVP_PLUNDER_RESULT_SET_REQ req = new GS_PVP_PLUNDER_RESULT_SET_REQ();
		req.i32RoomID = 77;
		string[] names = { "first", "", "third" };
		for (int i = 0; i < names.Length; ++i)
		{
			for (int idx = 0; idx < names[i].Length; ++idx)
			{
				req.NickName[i, idx] = names[i][idx];
			}
		}
		req.ResultLootUserID[4] = -65535;

		NkSerializePacket writer = new NkSerializePacket();
		writer.PutPacket(req);
		NkDeserializePacket reader = new NkDeserializePacket(writer.ToArray(), 0);
		GS_PVP_PLUNDER_RESULT_SET_REQ back = reader.GetPacket<GS_PVP_PLUNDER_RESULT_SET_REQ>();

		Assert.Equal(77, back.i32RoomID);
		Assert.Equal(new[] { 5, 21 }, new[] { back.NickName.GetLength(0), back.NickName.GetLength(1) });
		Assert.Equal('t', back.NickName[2, 0]);
		Assert.Equal('d', back.NickName[2, 4]);
		Assert.Equal('\0', back.NickName[1, 0]);
		Assert.Equal('f', back.NickName[0, 0]);
		// The fields after the array still line up.
		Assert.Equal(-65535, back.ResultLootUserID[4]);
	}

	[Fact]
	public void EveryReceiveHandlerIsRegisteredUnderThePacketIdOfItsName()
	{
		// NrReceiveGame is internal to the game; its handlers and table are public.
		Type receiveGame = typeof(NrUpdateProcessor).Assembly.GetType("PROTOCOL.NrReceiveGame");
		receiveGame.GetMethod("RegisterReceivePacketFunction").Invoke(null, null);
		IDictionary table = (IDictionary)receiveGame.GetField("m_kDicReceivePacketFunction").GetValue(null);

		int handlers = 0;
		foreach (MethodInfo method in receiveGame.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
		{
			ParameterInfo[] parameters = method.GetParameters();
			if (method.ReturnType != typeof(void) || parameters.Length != 1 || parameters[0].ParameterType != typeof(NkDeserializePacket))
			{
				continue;
			}
			++handlers;
			// A handler is found only by its exact name: one without an id is never called.
			Assert.True(Enum.TryParse(method.Name, out PROTOCOL.GAME.ID.ePACKET_ID id) && Enum.IsDefined(id), method.Name + " has no packet id");
			Assert.Equal(method, ((Delegate)table[(int)id])?.Method);
		}
		Assert.True(handlers > 300);
		Assert.Equal(handlers, table.Count);
	}
}
