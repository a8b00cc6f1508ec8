/*
 * Holds one brick style: the sprites indexed by hit-point bucket and the debris material that
 * Brick.SetBrick applies.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BrickType
{
    public List<Sprite> Sprites;
    public Material ParticleMaterial;
}
