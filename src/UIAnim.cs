using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIAnim
{
    public abstract IEnumerator Animate();
}

public class UIAnim_Group
{
    // sequential: each animation starts when the one before ends; otherwise they run side by side.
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
        if (sequential)
        {
            foreach (UIAnim animation in animations)
                yield return animation.Animate();
            yield break;
        }
        List<IEnumerator> running = animations.ConvertAll(a => a.Animate());
        while (true)
        {
            running.RemoveAll(a => !a.MoveNext());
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
