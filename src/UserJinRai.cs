using System;

/// <summary>
/// A JinRai the player owns (jinRaiId names it in the JinRais set).
/// </summary>
[Serializable]
public class UserJinRai : BaseC
{
    public int jinRaiId;
    public int level;
    public string jinraiTree;

    public UserJinraisS ConvertForServer()
    {
        return new UserJinraisS
        {
            id = id,
            jinraiId = jinRaiId,
            userId = GameManager.instance.playerProfil.user.userId,
            jinraiTree = jinraiTree,
            jinraiLevel = level
        };
    }
}
