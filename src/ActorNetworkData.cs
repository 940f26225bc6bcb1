/*
 * Converts an actor's team, unit id and deploy time to and from bytes through an
 * INetworkSerializer. Both directions use the same field order, and reading fills this instance in
 * place.
 */
using System.Collections.Generic;

public class ActorNetworkData : INetworkData
{
	public Team Team;
	public string UnitId;

	public float DeployTime;

	public override string ToString() {
		return string.Format("{{ \"Team\": \"{0}\", \"UnitId\": {1}, \"DeployTime\": {2} }}", Team, UnitId, DeployTime);
	}
	/// <summary>
	/// Writes Team, then UnitId, then DeployTime; FromBytes must read them back in exactly this
	/// order.
	/// </summary>
	public byte[] ToBytes(INetworkSerializer NetworkSerializer) {
		List<byte> outBytes = new List<byte>();

		NetworkSerializer.AddEnum(outBytes, Team);
		NetworkSerializer.AddString(outBytes, UnitId);
		NetworkSerializer.AddFloat(outBytes, DeployTime);

		return outBytes.ToArray();
	}

	/// <summary>
	/// Each Read call returns the offset just past the field it consumed, which is then passed to
	/// the next read.
	/// </summary>
	public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes) {

		List<byte> rows1 = new List<byte>(bytes);
		int index = 0;

		index = NetworkSerializer.ReadEnum(rows1, index, ref this.Team);
		index = NetworkSerializer.ReadString(rows1, index, ref this.UnitId);
		index = NetworkSerializer.ReadFloat(rows1, index, ref this.DeployTime);
		return this;
	}
}
