/*
 * An empty PrefabNode subclass that scene prefabs such as Scene03 derive from to override OnLoad
 * and OnRemove.
 */
using UnityEngine;
using Zensano;

public class SceneBase : PrefabNode
{
}
