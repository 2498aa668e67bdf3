// Stand-in for Polyglot localization's Language enum (Polyglot). This game's build has English and one local
// language, Simplified Chinese ("Local" in its settings screen names the same column).
namespace Polyglot
{
    public enum Language
    {
        English,
        Chinese_Simplified,
        Local = Chinese_Simplified
    }

    public interface ILocalize
    {
        void OnLocalize();
    }
}
