/// <summary>
/// kSuccess through kHeroLevelMax take 0 to 8; kValueServerError stands apart at 99.
/// </summary>
public enum UpgradeTownObjectResult
{
    kSuccess,
    kNotEnoughGold,
    kTxtDataError,
    kAreadyUpgrade,
    kHeroCavalierMaxLevel,
    kValueError,
    kConstructionUpper,
    kLessMaterial,
    kHeroLevelMax,
    kValueServerError = 99
}
