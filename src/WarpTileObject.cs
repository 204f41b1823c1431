/*
 * Links a warp pad to a target pad and moves the player between them. When a player-tagged
 * moveable enters and this pad is not mid-warp, it removes control and plays warp-out here. On
 * that animation's event, it moves the player's tile claim and position to the target pad, then
 * plays warp-in there and restores control on its event. isWarping is set on both pads so that
 * arriving on the target does not start a return warp, and leaving a pad clears it. ApplyTileSet
 * replaces the pad's view with a random warp prefab from the tile set.
 */
using UnityEngine;
using Random = System.Random;

public class WarpTileObject : MonoBehaviour, ITileSetModifiable, ITileListener
{
    private const string WARP_PAD_IDLE_TRIGGER = "Idle";
    private const string WARP_IN_TRIGGER = "WarpIn";
    private const string WARP_OUT_TRIGGER = "WarpOut";
    private const string WARP_IN_OVER_FLAG = "Warp_In_Over";
    private const string WARP_OUT_OVER_FLAG = "Warp_Out_Over";
    private const string WARPABLE_IN_FLAG = "TriggerWarpableIn";
    private const string WARPABLE_OUT_FLAG = "TriggerWarpableOut";

    [SerializeField] private TileSetPrefab warpTileViewPrefab;
    public WarpTileObject targetWarpTile;
    private bool isWarping;
    private TileRoot rootReference;

    void ITileListener.PerformEnterEventForOccupant(object occupant)
    {
        MoveableObject moveable = occupant as MoveableObject;

        // A warp needs a linked target, a moveable occupant with the Player tag and a pad not
        // already mid-warp.
        if (!isWarping && targetWarpTile != null && moveable != null && moveable.CompareTag("Player"))
        {
            EventDispatcher.PlayerWarpEvent();
            StartWarpSequence(moveable);
        }
    }

    void ITileListener.PerformExitEventForOccupant(object occupant)
    {
        // Any occupant leaving clears the flag, so the pad can warp again.
        isWarping = false;
    }

    private void Start()
    {
        rootReference = GetComponentInParent<TileRoot>();
        // After either warp effect ends, the pad returns to its idle animation.
        warpTileViewPrefab.PrefabAnimationController.AddEvent(WARP_OUT_OVER_FLAG, OnWarpEffectOver);
        warpTileViewPrefab.PrefabAnimationController.AddEvent(WARP_IN_OVER_FLAG, OnWarpEffectOver);
    }

    private void OnDestroy()
    {
        warpTileViewPrefab.PrefabAnimationController.RemoveEvent(WARP_OUT_OVER_FLAG, OnWarpEffectOver);
        warpTileViewPrefab.PrefabAnimationController.RemoveEvent(WARP_IN_OVER_FLAG, OnWarpEffectOver);
    }

    private void TriggerWarpInEffect()
    {
        warpTileViewPrefab.PrefabAnimationController.Trigger(WARP_IN_TRIGGER);
    }

    private void OnWarpEffectOver()
    {
        warpTileViewPrefab.PrefabAnimationController.Trigger(WARP_PAD_IDLE_TRIGGER);
    }

    private void StartWarpSequence(MoveableObject moveable)
    {

        isWarping = true;
        // Flagging the target too stops the enter event fired on arrival from sending the player
        // straight back.
        targetWarpTile.isWarping = true;

        MoveableObjectController controller = moveable.GetComponent<MoveableObjectController>();
        controller.hasControl = false;

        moveable.ClearMovePath();

        // The delegate is declared as null first so that the lambda can refer to itself when it
        // unregisters.
        System.Action playerWarp = null;

        playerWarp = () =>
        {
            warpTileViewPrefab.PrefabAnimationController.RemoveEvent(WARPABLE_OUT_FLAG, playerWarp);

            // The player is hidden while between pads and shown again in warpIn.
            controller.gameObject.SetActive(false);

            // The player leaves and releases this tile before being placed on the target, claiming
            // it and firing its reached event.
            rootReference.OnTileExit(moveable);
            rootReference.UnclaimTile(moveable);

            moveable.SetPosition(targetWarpTile.rootReference);
            targetWarpTile.rootReference.ClaimTile(moveable);

            targetWarpTile.rootReference.OnTileReached(moveable);

            // Same self-reference pattern as playerWarp, so this handler also removes itself after
            // running once.
            System.Action warpIn = null;

            warpIn = () =>
            {
                moveable.gameObject.SetActive(true);

                controller.hasControl = true;

                targetWarpTile.warpTileViewPrefab.PrefabAnimationController.RemoveEvent(
                    WARPABLE_IN_FLAG, warpIn);
            };

            targetWarpTile.warpTileViewPrefab.PrefabAnimationController.AddEvent(WARPABLE_IN_FLAG, warpIn);
            targetWarpTile.warpTileViewPrefab.PrefabAnimationController.Trigger(WARP_IN_TRIGGER);
        };

        // The target tile is claimed while the player still stands on this pad, before the
        // warp-out animation plays.
        targetWarpTile.rootReference.ClaimTile(moveable);
        warpTileViewPrefab.PrefabAnimationController.AddEvent(WARPABLE_OUT_FLAG, playerWarp);
        warpTileViewPrefab.PrefabAnimationController.Trigger(WARP_OUT_TRIGGER);
    }

    public void ApplyTileSet(TileSet tileSet)
    {
        if (warpTileViewPrefab != null)
        {
            // The old view is destroyed at once so that only the newly instantiated view remains
            // under this object.
            DestroyImmediate(warpTileViewPrefab.gameObject);
        }
        warpTileViewPrefab = UnitySceneUtility.InstantiatePrefab(tileSet.warpTilePrefabs.RandomElement(), transform);
    }

    private void OnDrawGizmosSelected()
    {
        // The `this` check uses Unity's overloaded bool, which is false for a destroyed object.
        if (this && targetWarpTile)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(transform.position, targetWarpTile.transform.position);
        }
    }
}
