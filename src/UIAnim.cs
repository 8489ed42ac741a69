using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UIAnim
{
    public abstract IEnumerator Animate();
}

public class UIAnim_Group
{
    // sequential: only the first animation left runs; otherwise they all run side by side.
    private readonly bool sequential;
    private readonly List<UIAnim> animations = new List<UIAnim>();

    public UIAnim_Group(bool sequential)
    {
        this.sequential = sequential;
    }

    public void AddAnimation(UIAnim animation)
    {
        animations.Add(animation);
    }

    public IEnumerator DoAnimation()
    {
        List<IEnumerator> running = animations.ConvertAll(a => a.Animate());
        while (true)
        {
            foreach (IEnumerator animation in running.Take(sequential ? 1 : running.Count).ToList())
                if (!animation.MoveNext())
                    running.Remove(animation);
            if (running.Count == 0)
                yield break;
            yield return null;
        }
    }
}

/// <summary>
/// Turns the target's object on and moves its CanvasGroup alpha to the value over the time.
/// </summary>
public class UIAnim_ChangeAlphaGroup : UIAnim
{
    private readonly float time;
    private readonly RectTransform target;
    private readonly float alpha;
    // disableAtEnd: the target's object is turned off once the fade ends.
    private readonly bool disableAtEnd;

    public UIAnim_ChangeAlphaGroup(float time, RectTransform target, float alpha, bool disableAtEnd)
    {
        this.time = time;
        this.target = target;
        this.alpha = alpha;
        this.disableAtEnd = disableAtEnd;
    }

    public override IEnumerator Animate()
    {
        target.gameObject.SetActive(true);
        CanvasGroup group = target.GetComponent<CanvasGroup>();
        float from = group.alpha;
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            group.alpha = from + (alpha - from) * elapsed / time;
            yield return null;
        }
        group.alpha = alpha;
        if (disableAtEnd)
            target.gameObject.SetActive(false);
    }
}
