/*
 * Plays tween animations of pooled effect objects with DOTween: a pop-and-fly move, a
 * scale-and-fly move, and several flights along a path that bows to one side of the straight line
 * between two points. Objects come from the pooler and go back to it when their tween ends, except
 * the caller-owned object in MoveEffectObject, which is only reset. The path field is shared by
 * MoveEffect, its overload and MoveEffectObject, and each call overwrites its four entries. The
 * PlayMoveEffect overloads build their own arrays instead.
 */
using DG.Tweening;
using CalreVex;
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Match3EffectController 
{
    private ObjectPooler objectPooler;
    private GameController levelController;
    /// <summary>
    /// Default flight duration in seconds, read from the game config at construction; MoveEffect
    /// and one PlayMoveEffect overload return it so callers can schedule work for when the flight
    /// lands.
    /// </summary>
    private float moveEffectTime;
    
    private Color defaultColor = new Color(1, 1, 1, 1);
    private Vector3[] path = new Vector3[4];

    public Match3EffectController(ObjectPooler objectPooler)
    {
        this.objectPooler = objectPooler;
        this.levelController = Singleton<GameController>.Instance;
        moveEffectTime = SerializedSingleton<GameManager>.Instance.gameConfig.MoveEffectTime; 
    }
    
    /// <summary>
    /// The pooler is the level controller's own.
    /// </summary>
    public Match3EffectController(GameController levelController)
    {
        this.objectPooler = levelController.Pooler;
        // Only the pooler comes from the argument; the levelController field, which runs
        // coroutines, is taken from the GameController singleton just as in the other constructor.
        this.levelController = Singleton<GameController>.Instance;
        moveEffectTime = SerializedSingleton<GameManager>.Instance.gameConfig.MoveEffectTime;
    }
    
    /// <summary>
    /// Rises 3.5 units while doubling in size over 0.5 s. After that 0.5 s delay it shrinks back to
    /// scale 1 over 0.75 s and flies to endPos over 1 s, so the callback runs and the object is
    /// pooled about 1.5 s after the call.
    /// </summary>
    public void MoveEffectItem(EffectType type, Vector3 startPos, Vector3 endPos, Action OnFinishEffect)
    {
        GameObject go  = objectPooler.InstantiateEffectGo(type, startPos);
        go.transform.localScale = Vector3.one;
        // The object was already spawned at the unmodified startPos, so zeroing z here only
        // matters for endPos, which the move tween targets.
        startPos.z = 0;
        endPos.z = 0;
        go.transform.DOMoveY(go.transform.position.y + 3.5f, 0.5f);
        go.transform.DOScale(Vector3.one * 2, 0.5f);
        go.transform.DOScale(Vector3.one * 1,0.75f).SetDelay(0.5f);
        go.transform.DOMove(endPos,1).SetDelay(0.5f).SetEase(Ease.OutSine).OnComplete(()=> {
            OnFinishEffect.Invoke();
            objectPooler.DestroyEffect(type, go);
        });

    }

    /// <summary>
    /// The grow to 2.5 takes 0.2 s, and only then do the shrink and the move start. The move ends
    /// 0.15 + 0.7 s later, about 1.05 s after the call, when the callback runs and the object is
    /// pooled.
    /// </summary>
    public void MoveEffectScale(EffectType type, Vector3 startPos, Vector3 endPos, Action OnFinishEffect)
    {
        GameObject go  = objectPooler.InstantiateEffectGo(type, startPos);
        go.transform.localScale = Vector3.one;
        startPos.z = 0;
        endPos.z = 0;
        go.transform.DOScale(Vector3.one * 2.5f, 0.2f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            go.transform.DOScale(Vector3.one*1, 0.5f).SetDelay(0.05f);
            go.transform.DOMove(endPos,0.7f).SetDelay(0.15f).SetEase(Ease.OutSine).OnComplete(() => {
                OnFinishEffect.Invoke();
                objectPooler.DestroyEffect(type, go);
            });
        });
    }
    
    /// <summary>
    /// Flies an effect along the curved path in moveEffectTime seconds and returns that duration. A
    /// supplied effectGo is used where it stands, without being moved to startPos; otherwise a
    /// pooled object is spawned there. Either way it is pooled at the end.
    /// </summary>
    public float MoveEffect(EffectType type,Vector3 _startPos, Vector3 _endPos, bool isRotate, Action OnFinishEffect = null, GameObject effectGo = null)
    {
        Vector3 startPos = _startPos;
        Vector3 endPos = _endPos;
        startPos.z = 0;
        endPos.z = 0;
        GameObject go;
        if (effectGo != null)
        {
            go = effectGo;
        }
        else
        {
            go = objectPooler.InstantiateEffectGo(type, startPos);
        }
        go.transform.localEulerAngles = Vector3.zero;
        // Spins 270 degrees every 2 s without end; the loop is stopped by the DOKill in the
        // completion callback.
        if(isRotate)
            go.transform.DORotate(new Vector3(0,0,270), 2, RotateMode.FastBeyond360).SetLoops(-1);
        
        {
            // The two control points sit at one and two thirds of the way along the line, pushed
            // sideways by a random offset between distance/6 and distance/4 toward a randomly
            // chosen side. For start (0,0) and end (6,0), direction is (1,0) and the offset lies
            // between 1 and 1.5, say 1.2. Perpendicular is (0,1) or (0,-1), giving control points
            // (2,1.2) and (4,1.2) or (2,-1.2) and (4,-1.2).
            float distance = Vector2.Distance(startPos, endPos);
            Vector2 direction = (endPos - startPos).normalized;
            float minRadius = distance / 6f;
            float radius = distance / 4f;
            Vector2 perpendicular;
            float radiusPath = Random.Range(minRadius, radius);
            if (Random.Range(0, 2) == 0)
            {
                perpendicular = Vector2.Perpendicular(direction);
            }
            else
            {
                perpendicular = Vector2.Perpendicular(-direction);
            }
            perpendicular.Normalize();
            Vector3 path1 = (Vector2)startPos + direction * distance/3 + perpendicular * radiusPath;
            Vector3 path2 = (Vector2)startPos + direction * distance*2/3 + perpendicular * radiusPath;
            path[0] = startPos;
            path[1] = path1;
            path[2] = path2;
            path[3] = endPos;
            // Catmull-Rom through the four points smooths the sideways bend into one arc; the
            // mode, resolution 15 and red gizmo colour go straight to DOTween.
            go.transform.DOPath(path, moveEffectTime, PathType.CatmullRom, PathMode.TopDown2D
                , 15,Color.red).OnComplete(()=>
            {
                OnFinishEffect?.Invoke();
                // Kills every tween on the transform, including an endless spin, before the object
                // is pooled, so nothing keeps animating a reused object.
                go.transform.DOKill();
                objectPooler.DestroyEffect(type, go);
            } );
        }
        return moveEffectTime;
        
    }

    /// <summary>
    /// Flies a caller-owned object along the curved path while a pooled trail effect follows the
    /// same points over the same duration. Only the trail is pooled. After the callback the object
    /// is put back at the original _startPos, z included, so it can be flown again.
    /// </summary>
    public float MoveEffectObject(GameObject go, Vector3 _startPos, Vector3 _endPos, bool isRotate, Action OnFinishEffect = null)
    {
        Vector3 startPos = _startPos;
        Vector3 endPos = _endPos;
        startPos.z = 0;
        endPos.z = 0;
        go.transform.position = startPos;
        GameObject go2  = objectPooler.InstantiateEffectGo(EffectType.LuckySpinRewardTrail, startPos);
        go.transform.localEulerAngles = Vector3.zero;
        if(isRotate)
            go.transform.DORotate(new Vector3(0,0,270), 2, RotateMode.FastBeyond360).SetLoops(-1);
        
        {
            float distance = Vector2.Distance(startPos, endPos);
            Vector2 direction = (endPos - startPos).normalized;
            float minRadius = distance / 6f;
            float radius = distance / 4f;
            Vector2 perpendicular;
            float radiusPath = Random.Range(minRadius, radius);
            if (Random.Range(0, 2) == 0)
            {
                 perpendicular = Vector2.Perpendicular(direction);
            }
            else
            {
                 perpendicular = Vector2.Perpendicular(-direction);
            }
            perpendicular.Normalize();
            Vector3 path1 = (Vector2)startPos + direction * distance/3 + perpendicular * radiusPath;
            Vector3 path2 = (Vector2)startPos + direction * distance*2/3 + perpendicular * radiusPath;
            path[0] = startPos;
            path[1] = path1;
            path[2] = path2;
            path[3] = endPos;
            go2.transform.DOPath(path, moveEffectTime, PathType.CatmullRom, PathMode.TopDown2D
                , 15,Color.red).OnComplete(()=>
            {
                objectPooler.DestroyEffect(EffectType.LuckySpinRewardTrail, go2);
            } );
            go.transform.DOPath(path, moveEffectTime, PathType.CatmullRom, PathMode.TopDown2D
                , 15,Color.red).OnComplete(()=>
            {
                OnFinishEffect?.Invoke();
                go.transform.DOKill();
                go.transform.position = _startPos;
            } );
        }
        return moveEffectTime;
        
    }

    /// <summary>
    /// Spawns a receive effect at the target and uses a 0.5 s scale tween to Vector3.one, delayed
    /// by 0.25 s, as its lifetime, pooling it about 0.75 s after spawning.
    /// </summary>
    public void ShowTargetBarReceive(Vector3 _endPos)
    {
        GameObject go3  = objectPooler.InstantiateEffectGo(EffectType.TargetBarReceive, _endPos);
        go3.transform.position = _endPos;
        go3.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.25f).OnComplete(() =>
        {
            objectPooler.DestroyEffect(EffectType.TargetBarReceive, go3);
        });
    }

    public void MoveEffect(EffectType type,Vector3 _startPos, Vector3 _endPos, bool isRotate, float moveTime , float fadeDuration, Action OnFinishEffect = null, GameObject effectGo = null)
    {
        Vector3 startPos = _startPos;
        Vector3 endPos = _endPos;
        startPos.z = 0;
        endPos.z = 0;
        GameObject go;
        if (effectGo != null)
        {
            go = effectGo;
            // Unlike the other MoveEffect, a supplied object is moved to startPos before its
            // flight.
            go.transform.position = startPos;
        }
        else
        {
            go = objectPooler.InstantiateEffectGo(type, startPos);
        }
        go.transform.localEulerAngles = Vector3.zero;
        if(isRotate)
            go.transform.DORotate(new Vector3(0,0,270), 2, RotateMode.FastBeyond360).SetLoops(-1);
        
        {
            float distance = Vector2.Distance(startPos, endPos);
            Vector2 direction = (endPos - startPos).normalized;
            float minRadius = distance / 6f;
            float radius = distance / 4f;
            Vector2 perpendicular;
            float radiusPath = Random.Range(minRadius, radius);
            if (Random.Range(0, 2) == 0)
            {
                perpendicular = Vector2.Perpendicular(direction);
            }
            else
            {
                perpendicular = Vector2.Perpendicular(-direction);
            }
            perpendicular.Normalize();
            Vector3 path1 = (Vector2)startPos + direction * distance/3 + perpendicular * radiusPath;
            Vector3 path2 = (Vector2)startPos + direction * distance*2/3 + perpendicular * radiusPath;
            path[0] = startPos;
            path[1] = path1;
            path[2] = path2;
            path[3] = endPos;
            go.transform.DOPath(path, moveTime, PathType.CatmullRom, PathMode.TopDown2D
                , 15,Color.red).OnComplete(()=>
            {
                OnFinishEffect?.Invoke();
                go.transform.DOKill();
                objectPooler.DestroyEffect(type, go);
            } );
        }

        // The fade is timed to end with the flight: with moveTime 1 and fadeDuration 0.3 it starts
        // at 0.7 s and reaches alpha 0 at 1 s. Full opacity is restored first, because a previous
        // fade of this pooled object leaves its alpha at 0.
        SpriteRenderer render = go.GetComponent<SpriteRenderer>();
        if (render != null)
        {
            render.color = defaultColor;
            render.DOFade(0, fadeDuration).SetDelay(moveTime-fadeDuration);
        }

    }

    /// <summary>
    /// Flies a pooled effect along a curve whose three waypoints leave out the start, so the tween
    /// begins where the object spawned. On landing, the callback runs and the object is handed to
    /// WaitToDestroyEffect rather than pooled at once. The callback must not be null here.
    /// </summary>
    public void PlayMoveEffect(EffectType type,Vector3 _startPos, Vector3 _endPos,Action OnFinishEffect, float moveTime , float fadeDuration, float delay = 0)
    {
        Vector3 startPos = _startPos;
        Vector3 endPos = _endPos;
        startPos.z = 0;
        endPos.z = 0;
        var go = Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(type, startPos);
        {
            float distance = Vector2.Distance(startPos, endPos);
            Vector2 direction = (endPos - startPos).normalized;
            float minRadius = distance / 6f;
            float radius = distance / 4f;
            Vector2 perpendicular;
            float radiusPath = Random.Range(minRadius, radius);
            if (Random.Range(0, 2) == 0)
            {
                perpendicular = Vector2.Perpendicular(direction);
            }
            else
            {
                perpendicular = Vector2.Perpendicular(-direction);
            }
            perpendicular.Normalize();
            Vector3 path1 = (Vector2)startPos + direction * distance/3 + perpendicular * radiusPath;
            Vector3 path2 = (Vector2)startPos + direction * distance*2/3 + perpendicular * radiusPath;
            var path = new[] { path1, path2, endPos };
            go.transform.DOPath(path, moveTime, PathType.CatmullRom, PathMode.TopDown2D
                , 15,Color.red).SetDelay(delay).OnComplete(()=>
            {
                OnFinishEffect.Invoke();
                levelController.StartCoroutine(WaitToDestroyEffect(type,go));
            } );
        }

        SpriteRenderer render = go.GetComponent<SpriteRenderer>();
        if (render != null)
        {
            render.color = defaultColor;
            // Fades only to alpha 0.2, starting at four fifths of moveTime: with moveTime 1.5 and
            // fadeDuration 0.4 the fade runs from 1.2 s to 1.6 s after the call.
            render.DOFade(0.2f, fadeDuration).SetDelay(moveTime*4/5);
        }
    }
    
    /// <summary>
    /// Same flight as the overload above, but the caller supplies the object, which is first moved
    /// to startPos and is still pooled under type when done.
    /// </summary>
    public void PlayMoveEffect(EffectType type, GameObject effectGo ,Vector3 _startPos, Vector3 _endPos,Action OnFinishEffect, float moveTime = 1.5f, float fadeDuration = 0.4f, float delay = 0)
    {
        Vector3 startPos = _startPos;
        Vector3 endPos = _endPos;
        startPos.z = 0;
        endPos.z = 0;
        var go = effectGo;
        go.transform.position = startPos;
        {
            float distance = Vector2.Distance(startPos, endPos);
            Vector2 direction = (endPos - startPos).normalized;
            float minRadius = distance / 6f;
            float radius = distance / 4f;
            Vector2 perpendicular;
            float radiusPath = Random.Range(minRadius, radius);
            if (Random.Range(0, 2) == 0)
            {
                perpendicular = Vector2.Perpendicular(direction);
            }
            else
            {
                perpendicular = Vector2.Perpendicular(-direction);
            }
            perpendicular.Normalize();
            Vector3 path1 = (Vector2)startPos + direction * distance/3 + perpendicular * radiusPath;
            Vector3 path2 = (Vector2)startPos + direction * distance*2/3 + perpendicular * radiusPath;
            var path = new[] { path1, path2, endPos };
            go.transform.DOPath(path, moveTime, PathType.CatmullRom, PathMode.TopDown2D
                , 15,Color.red).SetDelay(delay).OnComplete(()=>
            {
                OnFinishEffect.Invoke();
                levelController.StartCoroutine(WaitToDestroyEffect(type,go));
            } );
        }

        SpriteRenderer render = go.GetComponent<SpriteRenderer>();
        if (render != null)
        {
            render.color = defaultColor;
            render.DOFade(0.2f, fadeDuration).SetDelay(moveTime*4/5);
        }
    }
    Color appearColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Flies after delay for moveEffectTime and returns moveEffectTime + delay, the time from the
    /// call to landing.
    /// </summary>
    public float PlayMoveEffect(EffectType type,Vector3 _startPos, Vector3 _endPos, Action OnFinishEffect, float delay = 0, bool isFading = false)
    {
        Vector3 startPos = _startPos;
        Vector3 endPos = _endPos;
        startPos.z = 0;
        endPos.z = 0;
        var go = Singleton<GameController>.Instance.Pooler.InstantiateEffectGo(type, startPos);
        SpriteRenderer render = null;
        if (isFading)
        {
            render = go.GetComponent<SpriteRenderer>();
            if (render != null)
            {
                render.color = appearColor;
                
            }
        }

        {
            float distance = Vector2.Distance(startPos, endPos);
            Vector2 direction = (endPos - startPos).normalized;
            float minRadius = distance / 6f;
            float radius = distance / 4f;
            Vector2 perpendicular;
            float radiusPath = Random.Range(minRadius, radius);
            if (Random.Range(0, 2) == 0)
            {
                perpendicular = Vector2.Perpendicular(direction);
            }
            else
            {
                perpendicular = Vector2.Perpendicular(-direction);
            }
            perpendicular.Normalize();
            Vector3 path1 = (Vector2)startPos + direction * distance/3 + perpendicular * radiusPath;
            Vector3 path2 = (Vector2)startPos + direction * distance*2/3 + perpendicular * radiusPath;
            var path = new[] { path1, path2, endPos };
            go.transform.DOPath(path, moveEffectTime, PathType.CatmullRom, PathMode.TopDown2D
                , 15,Color.red).SetDelay(delay).OnComplete(()=>
            {
                OnFinishEffect.Invoke();
                levelController.StartCoroutine(WaitToDestroyEffect(type,go));
            } );
        }

        if (isFading && render != null)
        {
            // The fade covers the last fifth of that total: with moveEffectTime 1 and delay 0.5
            // the total is 1.5, so the fade starts at 1.2 s, lasts 0.3 s and reaches 0 as the
            // object lands.
            render.DOFade(0, (moveEffectTime + delay)/5).SetDelay((moveEffectTime + delay)*4/5);
        }

        return moveEffectTime + delay;
    }

    /// <summary>
    /// Runs on levelController because this class is not a MonoBehaviour and cannot start
    /// coroutines itself. It waits WaitUtils.Wait0p5Sec before pooling, so the landed effect stays
    /// in place for that wait.
    /// </summary>
    IEnumerator WaitToDestroyEffect(EffectType type, GameObject go)
    {
        yield return WaitUtils.Wait0p5Sec;
        Singleton<GameController>.Instance.Pooler.DestroyEffect(type, go);
    }
}
