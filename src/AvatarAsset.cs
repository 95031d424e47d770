/*
 * Holds one avatar item's scene object, its cached Transform and SpriteRenderer, and its sub-bone
 * type, subcategory and item id.
 */
using UnityEngine;
using Ralleno.Common.Enums;


[System.Serializable]
public class AvatarAsset {
    [SerializeField]
    private GameObject _gameObject;

    public GameObject GameObject {
        get { return _gameObject; }
        set {
            _gameObject = value;
            // Setting the property caches the Transform and adds a SpriteRenderer. A null value
            // throws here.
            Transform = _gameObject.GetComponent<Transform>();
            Renderer = GameObject.AddComponent<SpriteRenderer>();
        }
    }

    public Transform Transform;
    public SpriteRenderer Renderer;
    public AvatarSubBoneType SubBoneType;
    public int SubCategory;
    public long ItemId;
}
