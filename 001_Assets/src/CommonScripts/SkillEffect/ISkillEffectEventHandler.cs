// What a SkillEffect tells the actor that cast it: the separate-awake cut-in and each hit event of its timeline.
namespace Jallalio.Quest
{
    public interface ISkillEffectEventHandler
    {
        void OnSkillEffectSBCutin(SkillEffectSBCutin e);
        void OnSkillEffectEvent(SkillEffectBattleEvent e);
    }
}
