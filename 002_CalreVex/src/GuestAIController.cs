/*
 * Guests cycle through a small state machine: Init binds a room and starts Idle, and each MyUpdate
 * counts the idle timer down. When it runs out, Think picks a behaviour, and WalkTo turns it into
 * a waypoint list. Move steps along that list and calls Arrive after the last point. Arrive either
 * switches rooms, leaves the venue or goes back to Idle. The fields room, behaviour, targetRoom
 * and waypoints carry a walk's state between these steps, and nothing runs until Init has set a
 * room.
 */
using System.Collections.Generic;
using com.my.AStarPathfinding;
using Spine.Unity;
using UnityConstants;
using UnityEngine;

/// <summary>
/// A guest walking in the venue, driven by GuestManager through MyUpdate / MyFixedUpdate. It idles,
/// walks A* paths over its room's graph at speed units per second, moves to another room through an exit, or leaves the
/// venue (GuestExitEvent, then back to the pool). Shown in a popup it is only displayed through
/// OnShowCanvasUI / OnHideCanvasUI.
/// </summary>
public class GuestAIController : MonoBehaviour
{
    /// <summary>
    /// Its Id picks the next room, is kept in each room's GuestIdList and is reported in
    /// GuestExitEvent.
    /// </summary>
    public GuestInfo guestInfo;

    [SerializeField] private SkeletonAnimation skeletonAnimation;
    [SerializeField] private MeshRenderer meshRenderer;
    [SerializeField] private GameObject canvasUI;
    [SerializeField] private float speed = 1.5f;

    /// <summary>
    /// Null once the guest has left the venue; MyUpdate and MyFixedUpdate then do nothing, and
    /// OnHideCanvasUI sends it to the pool.
    /// </summary>
    private RoomGuestController room;
    private AiState state;
    private GuestBehaviourChoice behaviour;
    private float idleTimer;
    /// <summary>
    /// Passed by ref to FindPath, which fills it, so it cannot be readonly; it is reused by every
    /// walk.
    /// </summary>
    private List<Node> path = new List<Node>(16);
    /// <summary>
    /// Positions of the path nodes followed by the final destination; waypointIndex is the next one
    /// to reach.
    /// </summary>
    private readonly List<Vector3> waypoints = new List<Vector3>(16);
    private int waypointIndex;
    /// <summary>
    /// Set by Think only for MoveToOtherRoom and consumed by Arrive.
    /// </summary>
    private RoomGuestController targetRoom;
    /// <summary>
    /// Lets SetAnimation skip a request for the animation already playing, so the loop is not
    /// restarted.
    /// </summary>
    private string currentAnimation;
    /// <summary>
    /// Saved by OnShowCanvasUI so OnHideCanvasUI can put the renderer back where it was.
    /// </summary>
    private int sortingLayerID, sortingOrder;

    /// <summary>
    /// Clearing targetRoom and waypoints keeps a guest taken back out of the pool from resuming an
    /// old walk.
    /// </summary>
    public void Init(RoomGuestController guestRoom)
    {
        room = guestRoom;
        targetRoom = null;
        waypoints.Clear();
        StartIdle();
    }

    public void MyUpdate()
    {
        if (!enabled || room == null)
            return;
        switch (state)
        {
            case AiState.Idle:
                // When the timer hits zero, Think runs on the next frame, not this one.
                idleTimer -= Time.deltaTime;
                if (idleTimer <= 0)
                    state = AiState.Think;
                break;
            case AiState.Think:
                Think();
                break;
            case AiState.Move:
                // Distance this frame; at 60 fps with speed 1.5 that is about 1.5 × 0.0167 ≈ 0.025
                // units.
                Move(speed * Time.deltaTime);
                break;
        }
    }

    /// <summary>
    /// Keeps guests lower on screen drawn in front of those behind them.
    /// </summary>
    public void MyFixedUpdate()
    {
        // Lower y gives a higher order: y 1.23 gives -123 and y -0.5 gives 50, so the lower guest
        // draws on top.
        if (enabled && room != null && meshRenderer != null)
            meshRenderer.sortingOrder = -(int)Mathf.Round(transform.position.y * 100f);
    }

    /// <summary>
    /// Moves the fraction step/distance of the way to the target, for example a quarter when
    /// distance is 0.1 and step is 0.025. Within one step it snaps to the point and moves to the
    /// next index; the unused part of the step is not carried over.
    /// </summary>
    private void Move(float step)
    {
        Vector3 target = waypoints[waypointIndex];
        Vector3 position = transform.position;
        float distance = Vector3.Distance(position, target);
        if (distance > step)
        {
            Face(target.x - position.x);
            transform.position = position + (target - position) * (step / distance);
            return;
        }
        transform.position = target;
        if (++waypointIndex >= waypoints.Count)
            Arrive();
    }

    public void SetAnimation(string animationName)
    {
        if (skeletonAnimation == null || animationName == currentAnimation)
            return;
        currentAnimation = animationName;
        // Track 0, looping.
        skeletonAnimation.AnimationState.SetAnimation(0, animationName, true);
    }

    /// <summary>
    /// Duration comes from the skeleton data; with no skeleton or no animation of that name it is
    /// 1.
    /// </summary>
    public float GetTimeDuration(string animationName)
    {
        Spine.Animation animation = skeletonAnimation != null
            ? skeletonAnimation.SkeletonDataAsset.GetAnimationStateData().skeletonData.FindAnimation(animationName)
            : null;
        return animation != null ? animation.Duration : 1f;
    }

    /// <summary>
    /// Brings the guest in front of the UI for a popup; with onlyShowCanvas the skeleton is hidden
    /// and only its canvas is shown.
    /// </summary>
    public void OnShowCanvasUI(bool onlyShowCanvas)
    {
        if (meshRenderer != null)
        {
            sortingLayerID = meshRenderer.sortingLayerID;
            sortingOrder = meshRenderer.sortingOrder;
            meshRenderer.sortingLayerID = SortingLayers.UI;
            meshRenderer.sortingOrder = 100;
            meshRenderer.enabled = !onlyShowCanvas;
        }
        if (canvasUI != null)
            canvasUI.SetActive(onlyShowCanvas);
        SetAnimation(SpineAnimationName.IDLE);
    }

    /// <summary>
    /// Undoes OnShowCanvasUI; a guest that belongs to no room goes back to the pool.
    /// </summary>
    public void OnHideCanvasUI(bool onlyShowCanvas)
    {
        if (meshRenderer != null)
        {
            meshRenderer.sortingLayerID = sortingLayerID;
            meshRenderer.sortingOrder = sortingOrder;
            meshRenderer.enabled = true;
        }
        if (canvasUI != null)
            canvasUI.SetActive(false);
        if (room == null)
            GameManager.Instance.GuestPooler.DestroyGuest(this);
    }

    private void StartIdle()
    {
        state = AiState.Idle;
        idleTimer = GameManager.Instance.gameConfig.GetRandomGuestIdleTime();
        SetAnimation(SpineAnimationName.IDLE);
    }

    /// <summary>
    /// Picks the next behaviour: idle 40%, walk in the room 35%, another room 15%, leave 10%.
    /// </summary>
    private void Think()
    {
        // Integer Range excludes the maximum, so the roll is 0–99. Values 0–39 mean idle, 40–74
        // walk around, 75–89 go to another room and 90–99 leave; a roll of 80 picks another room.
        int roll = Random.Range(0, 100);
        behaviour = roll < 40 ? GuestBehaviourChoice.ToIdle
            : roll < 75 ? GuestBehaviourChoice.MoveAroundRoom
            : roll < 90 ? GuestBehaviourChoice.MoveToOtherRoom
            : GuestBehaviourChoice.ExitMuseum;
        if (behaviour == GuestBehaviourChoice.MoveToOtherRoom)
        {
            targetRoom = GuestManager.Instance.GetOtherRoomToGo(guestInfo.Id, room);
            // With no other room, no exit here or no entrance there, the choice falls back to
            // walking around, so the real shares shift toward that.
            if (targetRoom == null || room.Exits.Length == 0 || targetRoom.Entrances.Length == 0)
                behaviour = GuestBehaviourChoice.MoveAroundRoom;
        }
        if (behaviour == GuestBehaviourChoice.ExitMuseum && room.Exits.Length == 0)
            behaviour = GuestBehaviourChoice.MoveAroundRoom;

        List<Node> nodes = room.PathGraph.nodeList;
        switch (behaviour)
        {
            case GuestBehaviourChoice.MoveAroundRoom:
                // A room with no graph nodes leaves nowhere to walk, so the guest idles again.
                if (nodes.Count > 0)
                    WalkTo(nodes[Random.Range(0, nodes.Count)].position);
                else
                    StartIdle();
                break;
            case GuestBehaviourChoice.MoveToOtherRoom:
            case GuestBehaviourChoice.ExitMuseum:
                // Both choices walk to a random exit of this room; Arrive tells them apart.
                WalkTo(room.Exits[Random.Range(0, room.Exits.Length)].position);
                break;
            default:
                StartIdle();
                break;
        }
    }

    /// <summary>
    /// Walks the room graph from the node nearest the guest to the node nearest the destination,
    /// then on to the destination itself.
    /// </summary>
    private void WalkTo(Vector3 destination)
    {
        waypoints.Clear();
        Node first = NearestNode(transform.position), last = NearestNode(destination);
        if (first != null && last != null)
        {
            // When start and end share a node, pathfinding is skipped and that node is the only
            // path point.
            if (first == last)
            {
                waypoints.Add(first.position);
            }
            else
            {
                AStarPathfinding.FindPath(first, last, ref path);
                for (int i = 0; i < path.Count; i++)
                    waypoints.Add(path[i].position);
            }
        }
        // The destination is always the last waypoint; with an empty graph it is the only one.
        waypoints.Add(destination);
        waypointIndex = 0;
        state = AiState.Move;
        SetAnimation(SpineAnimationName.MOVE);
    }

    /// <summary>
    /// Squared distance keeps the same order without a square root. On a tie the first node wins,
    /// and an empty graph gives null.
    /// </summary>
    private Node NearestNode(Vector3 position)
    {
        Node nearest = null;
        float best = float.MaxValue;
        foreach (Node node in room.PathGraph.nodeList)
        {
            float distance = (node.position - position).sqrMagnitude;
            if (distance < best)
            {
                best = distance;
                nearest = node;
            }
        }
        return nearest;
    }

    private void Arrive()
    {
        switch (behaviour)
        {
            // The guest moves between the two rooms' lists, appears at a random entrance of the
            // new room and starts walking there. If that room has no graph nodes, it idles
            // instead.
            case GuestBehaviourChoice.MoveToOtherRoom:
                room.GuestControllerList.Remove(this);
                room.GuestIdList.Remove(guestInfo.Id);
                room = targetRoom;
                targetRoom = null;
                room.GuestControllerList.Add(this);
                room.GuestIdList.Add(guestInfo.Id);
                transform.position = room.GetRandomEntrancePosition();
                List<Node> nodes = room.PathGraph.nodeList;
                if (nodes.Count > 0)
                {
                    behaviour = GuestBehaviourChoice.MoveAroundRoom;
                    WalkTo(nodes[Random.Range(0, nodes.Count)].position);
                    return;
                }
                break;
            case GuestBehaviourChoice.ExitMuseum:
                // The index is read before room is cleared, because the event needs it.
                int exitedRoom = room.Index;
                room.GuestControllerList.Remove(this);
                room = null;
                EventManager.Instance.Raise(new GuestExitEvent { GuestId = guestInfo.Id, ExitedRoom = exitedRoom });
                GameManager.Instance.GuestPooler.DestroyGuest(this);
                return;
        }
        StartIdle();
    }

    private void Face(float directionX)
    {
        // Nearly vertical steps keep the current facing. Otherwise the sign of the x scale is set
        // from the direction and its size is kept, so a negative sign faces left.
        if (Mathf.Abs(directionX) < 0.01f || skeletonAnimation == null)
            return;
        Transform skeleton = skeletonAnimation.transform;
        Vector3 scale = skeleton.localScale;
        scale.x = Mathf.Abs(scale.x) * (directionX < 0 ? -1 : 1);
        skeleton.localScale = scale;
    }
}
