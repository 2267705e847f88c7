/*
 * Declares no members, so it only carries BaseUIButtonScript's behaviour.
 */
using UnityEngine;

public class FailPanelInterstitial : BaseUIButtonScript {
}
