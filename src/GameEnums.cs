/// <summary>
/// Game-wide enums: interface language, question categories, subcategories, per-question lock state
/// and shop item names.
/// </summary>
public enum Langauge
{
    Arabic,
    English
}

/// <summary>
/// GSManager sends these names as the challenge category and parses them back.
/// </summary>
public enum QuestionCategory
{
    Euro2016,
    UAE,
    Saudi,
    Leagues,
    Players,
    Stadiums,
    Kits,
    Managers,
    Legends,
    Logos,
    Random,
    Copa
}

public enum QuestionState
{
    Locked,
    Unlocked,
    Solved
}

public enum QuestionSubCategory
{
    None,
    SaudiLeague,
    SaudiProffesionalLeague
}

public enum ShopItems
{
    No_ads,
    coins_1000,
    coins_2000,
    coins_4000,
    coins_10000,
    coins_500
}
