using UnityEngine;
using Ralleno.Common.Enums;

/// <summary>
/// Manages the temporary avatar used in preview mode. This avatar is 
/// used to hold a preview of a virtual item. 
/// </summary>
public class AvatarHairPreview : MonoBehaviour
{
    #region Variables
    
    /// <summary>
    /// Points to the default avatar that acts as the template to create
    /// the temporary preview avatar.
    /// </summary>
    public GameObject AvatarDefault;

    /// <summary>
    /// Points to the temporary avatar used in preview mode.
    /// </summary>
    public GameObject AvatarTemporary;

    // Holds the transform for the default avatar
    private Transform _transform;

    public static AvatarHairPreview Instance { get; private set; }

    #endregion

    #region Unity Methods

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        _transform = this.GetComponent<Transform>();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the Temporary Avatar.
    /// </summary>
    /// <returns></returns>
    public AvatarDressingController GetTemporaryAvatar()
    {
        if (AvatarTemporary != null)
        {
            return AvatarTemporary.GetComponent<AvatarDressingController>();
        }

        AvatarTemporary = Instantiate(this.AvatarDefault);
        AvatarTemporary.name = "AvatarTemporary";

        var temporaryTransform = AvatarTemporary.GetComponent<Transform>();
        temporaryTransform.SetParent(_transform);
        temporaryTransform.localPosition = new Vector3(-76f, 100f, 10f);

        var defaultDressingController = AvatarDefault.GetComponent<AvatarDressingController>();
        var temporaryDressingController = AvatarTemporary.GetComponent<AvatarDressingController>();
        temporaryDressingController.AVATAR_ITEMS = defaultDressingController.AVATAR_ITEMS;
        temporaryDressingController.AVATAR_MAKEUP = defaultDressingController.AVATAR_MAKEUP;
        return temporaryDressingController;
    }

    #endregion
}
