/*
 * Abstract base for screens: each is initialised with arbitrary data, shown, faded in or out with
 * a completion callback, and saves and restores its state as SerializableData.
 */
using UnityEngine;
using System;

public abstract class IScreen : MonoBehaviour
{

    public abstract void Init(object _data);

    public abstract void Show();

    public abstract void FadeIn(Action _callback);

    public abstract void FadeOut(Action _callback);

    public abstract aldetor.SerializableData Serialize();

    public abstract void Deserialize(aldetor.SerializableData _data);
}
