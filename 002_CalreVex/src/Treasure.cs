/*
 * A treasure item covering a rectangle of board slots, placed horizontally or rotated 90 degrees.
 * Init works out that rectangle from the bottom-left cell and the placement. IsRevealed and
 * GetCoverdSlot scan the rectangle for ground blocks. Destroy credits the player, reports a small
 * or big treasure and plays a DOTween sequence that flies the item to the level target panel and
 * then returns it to the pooler.
 */
using DG.Tweening;
using UnityEngine;

public class Treasure : Item
{
    /// <summary>
    /// Bottom-left cell of the covered rectangle; together with rightTopPos it gives inclusive
    /// bounds on both axes.
    /// </summary>
    public Vector2Int LeftBotPos { get; set; }
    private Vector2Int rightTopPos;
    private Vector2Int size;
    private Vector2 bigScale;
    private Vector2 smallScale;
    private TreasurePlaceDirecton directon;
    private Vector3 targetBarRotation = new Vector3(0, 0, -45);
    private void OnEnable()
    {
    }
    /// <summary>
    /// Init must run before the rectangle queries, since rightTopPos and size are set only here.
    /// </summary>
    public void Init(Vector2Int leftBotPos, TreasurePlaceDirecton directon)
    {
        this.LeftBotPos = leftBotPos;
        this.directon = directon;
        size = Info.treasureData.size;

        Vector3 rotation = Vector3.zero;

        if (directon == TreasurePlaceDirecton.Horizontal)
        {
            rotation.z = 0;

            size.x = Info.treasureData.size.x;
            size.y = Info.treasureData.size.y;
        }
        else if (directon == TreasurePlaceDirecton.Vertical)
        {
            // Vertical placement swaps width and height. Example: data size (2, 3) becomes size
            // (3, 2).
            rotation.z = 90;

            size.x = Info.treasureData.size.y;
            size.y = Info.treasureData.size.x;
        }

        // Inclusive corner. Example: bottom-left (2, 4) with size (3, 2) gives right-top (4, 5).
        this.rightTopPos.x = leftBotPos.x + size.x - 1;
        this.rightTopPos.y = leftBotPos.y + size.y - 1;

        this.transform.localRotation = Quaternion.Euler(rotation);
        // The renderer keeps the unrotated data size, because the transform rotation alone turns
        // the sprite.
        this._renderer.size = Info.treasureData.size;

        // Growth target for the fly animation: twice the renderer size set just above.
        bigScale = Renderer.size * 2;
        smallScale = new Vector2(0.5f, 1);
    }

	/// <summary>
	/// Adds one gnome to the decoration profile, starts the fly animation and reports a small or
	/// big treasure. It does not call the base Destroy; the animation's final callback returns the
	/// item to the pooler.
	/// </summary>
	public override void Destroy( bool isCountOnTarget = true, bool destroyBySpecialItem = false, bool canNextItemAddScore = true, bool isCreateSpecialChip = false, Vector3 specialChipPos = default( Vector3 ) )
	{
        SerializedSingleton<GameManager>.Instance.PlayerProfile.DecorationProfile.AddGnome(1);
        DoMoveToTargetAnimation();

        // The test uses the placed size, so the same treasure can count differently by
        // orientation. Example: data size (2, 3) is small when horizontal (size.x = 2) and big
        // when vertical (size.x = 3).
        if (size.x < 3)
        {
            Singleton<GameController>.Instance.CongratController.AddSmallTreasureCollected(this.transform.position, 1);
        }
        else
        {
            Singleton<GameController>.Instance.CongratController.AddBigTreasureCollected(this.transform.position, 1);
        }
    }

    public override void DoMoveToTargetAnimation( System.Action finishedAction = null )
    {
        Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceReceive, .4f);
        Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTarget(1, 40, 1);
        Vector3 destination = Singleton<BattleUIController>.Instance.LevelInfoIUPanel.GetTreasurePosition();
        destination.z = 0;
        var startPos = transform.position;
        startPos.z = 0;
        transform.position = startPos;
        // Sequence: rotate upright over 0.4 s, punch-rotate for 0.7 s, then fly with a trail
        // effect to the target for 1.2 s. During the flight it tilts, grows for 0.9 s and shrinks
        // for 0.3 s, so the resize also spans 1.2 s.
        this.transform.DORotate(Vector3.zero, 0.4f).OnComplete(() => {
            this.transform.DOPunchRotation(new Vector3(0, 0, 10), .7f).OnComplete(() => {
                Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.ChipTrail, startPos).transform.DOMove(destination, 1.2f).SetEase(Ease.InCubic); ;

                // Only once the item arrives is the target text updated, the item pooled and the
                // receive effect and sound played.
                this.transform.DOMove(destination, 1.2f).SetEase(Ease.InCubic).OnComplete(() => {
                    Singleton<BattleUIController>.Instance.LevelInfoIUPanel.UpdateTargetText(1, 40, 1);
                    Singleton<GameController>.Instance.Pooler.DestroyItem(this);
                    Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(CalreVex.EffectType.TargetBarReceive, destination);
                    Singleton<SoundController>.Instance.PlayOneShot(SoundType.ResourceFly, 0.4f);
                });
                this.transform.DORotate(targetBarRotation, .9f).SetDelay(.3f).SetEase(Ease.InCubic);
                DOTween.To(() => { return Renderer.size; }, x => { Renderer.size = x; }, bigScale, .9f).OnComplete(() => {
                    DOTween.To(() => { return Renderer.size; }, x => { Renderer.size = x; }, smallScale, .3f);
                });
                _renderer.DOFade(0.3f, .5f).SetDelay(1);
            });
        });
        // Runs alongside the rotation chain: the sprite fades out, moves to another sorting layer
        // drawn at order 100, then fades back in.
        _renderer.DOFade(.2f, .3f).OnComplete(() => {
            _renderer.sortingLayerID = 1217509345;
            _renderer.sortingOrder = 100;
            _renderer.DOFade(1f, .3f);
        });
    }

    /// <summary>
    /// True only when (col, row) lies inside the rectangle and no slot in the rectangle still has a
    /// ground block; a cell outside the rectangle is always false.
    /// </summary>
    public bool IsRevealed( int col, int row )
    {
        if( col >= LeftBotPos.x && col <= rightTopPos.x )
        {
            if( row >= LeftBotPos.y && row <= rightTopPos.y )
            {
                bool isRevealed = true;

                for( int curCol = LeftBotPos.x; curCol <= rightTopPos.x; curCol++ )
                {
                    for( int curRow = LeftBotPos.y; curRow <= rightTopPos.y; curRow++ )
                    {
                        if( Singleton<GameController>.Instance.GetNormalSlot( curCol, curRow ).GroundBlock != null )
                        {
                            isRevealed = false;
                            break;
                        }
                    }

                    if( !isRevealed )
                    {
                        break;
                    }
                }

                return isRevealed;
            }
        }

        return false;
    }

    /// <summary>
    /// Scans column by column, bottom to top, and returns the first slot with a ground block that
    /// is either chip-free, holds a chip other than a RocketBox, or has at least one inner block.
    /// Null means no covered slot meets these conditions.
    /// </summary>
    public Slot GetCoverdSlot()
    {
        Slot curSlot = null;

        for( int curCol = LeftBotPos.x; curCol <= rightTopPos.x; curCol++ )
        {
            for( int curRow = LeftBotPos.y; curRow <= rightTopPos.y; curRow++ )
            {
                curSlot = Singleton<GameController>.Instance.GetNormalSlot( curCol, curRow );

                if( curSlot.GroundBlock != null )
                {
                    if( curSlot.InnerChip == null || curSlot.InnerChip.GetChipType() != CalreVex.ChipType.RocketBox || ( curSlot.InnerBlock != null && curSlot.InnerBlock.Count > 0 ) )
                    {
                        return curSlot;
                    }
                }
            }
        }

        return null;
    }
}
