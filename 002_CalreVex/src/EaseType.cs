// Docs: https://dotween.demigiant.com/documentation.php
public enum EaseType: byte
{ 
    /// <summary>
    /// Unset is 0, so a field left at its default reads as Unset rather than Linear, and Linear is
    /// 1.
    /// </summary>
    Unset,
    
    Linear,
    
    InSine,
    OutSine,
    InOutSine,
    
    InQuad,
    OutQuad,
    InOutQuad,
    
    InCubic,
    OutCubic,
    InOutCubic,
    
    InQuart,
    OutQuart,
    InOutQuart,
    
    InQuint,
    OutQuint,
    InOutQuint,
    
    InExpo,
    OutExpo,
    InOutExpo,
    
    InCirc,
    OutCirc,
    InOutCirc,
    
    InElastic,
    OutElastic,
    InOutElastic,
    
    InBack,
    OutBack,
    InOutBack,
    
    InBounce,
    OutBounce,
    InOutBounce,
    
    /// <summary>
    /// The Flash family closes the list, so these four hold the highest values of the enum.
    /// </summary>
    Flash,
    InFlash,
    OutFlash,
    InOutFlash
}
