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
}
