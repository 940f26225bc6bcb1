/*
 * Describes a spawned entity (identifier, prefab path, pose and authority owner) and converts it
 * to and from bytes with an INetworkSerializer. The same field order is used in both directions.
 * Test and TestObject round-trip sample objects through the serializer and log each stage for
 * inspection.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityNetworkData : INetworkData
{
	public ushort Identifier;
	public string PrefabPath;
	public Vector3 Position;
	public Quaternion Rotation;

	public string AuthorityId;

	/// <summary>
	/// Builds an EntityNetworkData with Identifier left at 0 and a sample ability effect, then
	/// round-trips each one. It also serializes an EntityParameters built from both; only its
	/// ToString output is logged, and the bytes are discarded.
	/// </summary>
	public void Test(INetworkSerializer serializer) {
		EntityNetworkData ROW1 = new EntityNetworkData();
		ROW1.PrefabPath = "Content/gen/effects/ability_gen_spawnDefault";
		ROW1.Position = new Vector3(-10.428980f, 0.000000f, -11.738520f);
		ROW1.Rotation = new Quaternion(0.000000f, 0.100000f, 0.000000f, -1.000000f);
		ROW1.AuthorityId = "Test.AuthorityId";

		Debug.Log("========");
		TestObject(serializer, ROW1);

		AbilityEffectNetworkData ROW2 = new AbilityEffectNetworkData();
		ROW2.Team = Team.TeamB;
		ROW2.AbilityID = "ability_spd_spawn_infantry12";
		ROW2.EffectIndex = 7;
		ROW2.CasterId = 1023;
		ROW2.TargetId = 1024;
		ROW2.OutgoingDamageMultiplier = 1.200000f;
		ROW2.OutgoingDamageAdder = -1.400000f;
		ROW2.DeployTime = 1.000000f;
		ROW2.EffectDuration = 12.000000f;
		ROW2.IgnoreSpawnBlock = true;
		ROW2.DestroyOnCasterMove = false;
		ROW2.CasterHotspotLocation = new Vector3(-10.230720f, 2.884000f, -12.452690f);
		ROW2.TargetHotspotLocation = new Vector3(-10.428980f, 0.000000f, -11.738520f);
		ROW2.TargetLocation = new Vector3(-10.428980f, 0.000000f, -11.738520f);

		TestObject(serializer, ROW2);

		EntityParameters entityNetworkData = new EntityParameters(ROW1, ROW2);
		entityNetworkData.ToBytes(serializer);
		Debug.Log("EntityParameters: " + entityNetworkData);
		Debug.Log("========");
	}

	/// <summary>
	/// Logs the object, its bytes as a count and comma-separated decimals (for example "(3):
	/// 1,2,3"), then the result of decoding. FromBytes is called on obj itself, so for types that
	/// fill and return themselves, the decoded object is the same instance overwritten from its own
	/// bytes.
	/// </summary>
	public static void TestObject<T>(INetworkSerializer serializer, T obj) where T : INetworkData {
		string objectName = string.Format("Object<{0}>", typeof(T).ToString());

		Debug.Log("objectName: " + objectName);
		Debug.Log("obj: " + obj.ToString());
		Debug.LogFormat("{0}: {1}", objectName, obj);
		byte[] rows1 = obj.ToBytes(serializer);
		Debug.LogFormat("{0}: {1}", objectName, "(" + rows1.Length + "): " + System.String.Join(",", System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(rows1, b => b.ToString()))));
		INetworkData n = obj.FromBytes(serializer, rows1);
		Debug.LogFormat("{0}: {1}", objectName + "(2)", n);
	}

	/// <summary>
	/// Identifier is not included in this text.
	/// </summary>
	public override string ToString() {
		return string.Format("{{ \"PrefabPath\": \"{0}\", \"Position\": {1}, \"Rotation\": {2}, \"AuthorityId\": \"{3}\" }}", PrefabPath, string.Format("({0}, {1}, {2})", Position.x, Position.y, Position.z), Rotation, AuthorityId);
	}

	/// <summary>
	/// Order is Identifier, PrefabPath, Position, Rotation, AuthorityId; FromBytes reads the same
	/// order.
	/// </summary>
	public byte[] ToBytes(INetworkSerializer NetworkSerializer) {
		List<byte> outBytes = new List<byte>();

		NetworkSerializer.AddUShort(outBytes, Identifier);
		NetworkSerializer.AddString(outBytes, PrefabPath);
		NetworkSerializer.AddVector3(outBytes, Position);
		NetworkSerializer.AddQuaternion(outBytes, Rotation);
		NetworkSerializer.AddString(outBytes, AuthorityId);

		return outBytes.ToArray();
	}

	public INetworkData FromBytes(INetworkSerializer NetworkSerializer, byte[] bytes) {

		List<byte> rows1 = new List<byte>(bytes);
		int index = 0;

		index = NetworkSerializer.ReadUShort(rows1, index, ref this.Identifier);
		index = NetworkSerializer.ReadString(rows1, index, ref this.PrefabPath);
		index = NetworkSerializer.ReadVector3(rows1, index, ref this.Position);
		index = NetworkSerializer.ReadQuaternion(rows1, index, ref this.Rotation);
		index = NetworkSerializer.ReadString(rows1, index, ref this.AuthorityId);
		return this;
	}
}
