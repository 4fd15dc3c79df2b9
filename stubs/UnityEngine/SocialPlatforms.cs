// Stand-in for Unity's social platforms namespace (UnityEngine.SocialPlatforms.Impl): only imported by the game.
namespace UnityEngine.SocialPlatforms.Impl
{
    // One type so that the namespace exists.
    public class Score { }
}
