/*
 * A networked entity with registration and initialization flags, an authority id and a
 * UniqueIdentifier. Messages go either by string name with object arguments or by int op code with
 * raw bytes, and each form has a Publish and a PublishHost variant.
 */
using System;
using UniRx;
using UnityEngine;

public interface IEntity
{
	bool Registered { get; }
	bool Initialized { get; }

	bool HasAuthority { get; }
	string AuthorityId { get; }

	UniqueIdentifier Identifier { get; }

	event Action<object> OnInitialized;
	event Action OnDespawn;

	/// <summary>
	/// Takes an untyped Delegate, so the handler's signature is not checked against published
	/// arguments at compile time.
	/// </summary>
	void Subscribe(string message, Delegate handler);
	void Subscribe(int opCode, Action<byte[]> handler);

	void Publish(string message, params object[] args);
	void PublishHost(string message, params object[] args);

	void Publish(int opCode, byte[] data);
	void PublishHost(int opCode, byte[] data);

	object Parameters { get; }
}
