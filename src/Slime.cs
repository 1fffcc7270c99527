/*
 * Holds a slime's three layer components, each attached to a child under Layers the first time its
 * property is read. Start reads all three, which creates the layers, and then hides the parts of
 * each layer.
 */
using UnityEngine;

public class Slime : MonoBehaviour
{
    SlimeLayer mBack;
    SlimeLayer mFront;
    SlimeLayer mMiddle;
    Transform mTransform;

    public SlimeLayer Back
    {
        // Unity's null check also attaches a new component if the cached one was destroyed.
        get { mBack = mBack ? mBack : Transform.Find("Layers/Back").gameObject.AddComponent<SlimeLayer>(); return mBack; }
    }

    public SlimeLayer Front
    {
        get { mFront = mFront ? mFront : Transform.Find("Layers/Front").gameObject.AddComponent<SlimeLayer>(); return mFront; }
    }

    public SlimeLayer Middle
    {
        get { mMiddle = mMiddle ? mMiddle : Transform.Find("Layers/Middle").gameObject.AddComponent<SlimeLayer>(); return mMiddle; }
    }

    public Transform Transform
    {
        get { mTransform = mTransform ? mTransform : transform; return mTransform; }
    }

    void Start()
    {
        Vector3 not_used = Back.Surface;
        not_used = Middle.Surface;
        not_used = Front.Surface;

        // turn off all parts
        Back.Parts.gameObject.SetActive(false);
        Middle.Parts.gameObject.SetActive(false);
        Front.Parts.gameObject.SetActive(false);
    }
}
