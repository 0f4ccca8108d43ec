// The host example: small helpers that build the game's objects in code, with blank art.
using UnityEngine;

static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Sprite(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = Obj(name, parent, x, y, z);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>A sprite with a solid box collider: something to tap.</summary>
    public static GameObject Button(string name, GameObject parent, float x, float y, float z = 0f, float width = 0.8f, float height = 0.5f)
    {
        var go = Sprite(name, parent, x, y, z);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    public static GameObject Label(string name, GameObject parent, float x, float y, string text = "")
    {
        var go = Obj(name, parent, x, y);
        go.AddComponent<TextMesh>().text = text;
        return go;
    }

    public static GameObject Sound(string name, GameObject parent)
    {
        var go = Obj(name, parent);
        go.AddComponent<AudioSource>();
        go.AddComponent<AutoAudio>();
        return go;
    }

    public static void Camera()
    {
        Obj("Main Camera", null, 0f, 0f, -10f).AddComponent<UnityEngine.Camera>();
    }

    /// <summary>An animator whose clip for the state calls the method after the delay (state "" is the entry state).</summary>
    public static void Clip(GameObject go, string state, string method, float delay)
    {
        var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        animator.AddClipEvent(state, method, delay);
        if (go.GetComponent<AnimationEvent>() == null) go.AddComponent<AnimationEvent>();
    }
}
