/*
 * Empty component that imports DOTween but declares no members.
 */
using UnityEngine;
using DG.Tweening;

public class HitContinuePanel : MonoBehaviour {
}
