/*
 * Unity component requiring health and team components, with no members.
 */
using UnityEngine;
using UniRx;
using Zenject;

[RequireComponent(typeof(EntityHealth), typeof(EntityTeam))]
public class ShowMessageWhenAttacked : MonoBehaviour {
}
