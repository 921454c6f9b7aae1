/*
 * Sets up the level 1 tutorial unless a saved flag marks it complete, and creates one entity for
 * each tutorial step shown. The full step list is kept on the game context's Tutorial component.
 * The first two steps are spawned at once, and TutorialNextSystem spawns later steps as the index
 * advances.
 */
using System.Collections.Generic;
using BralaVik;
using Vector2 = UnityEngine.Vector2;

public static class TutorialCreatorUtility
{
    public static void CreateTutorial(Contexts _contexts, IGameService _gameService, LevelSharpData data)
    {
        // This key matches the one TutorialNextSystem saves when the last step is done.
        bool isCompelet = _gameService.Load<bool>(string.Format("tutorial_{0}", data.Id));
        if (data.Id == 1 && !isCompelet)
        {
            List<TutorialInfo> tutorialLists = new List<TutorialInfo>();
            {
                //第一步：添加划线
                Dictionary<string, string> parm = new Dictionary<string, string>();
                parm.Add("fromX", "-2.5");
                parm.Add("fromY", "0");
                parm.Add("toX", "2.5");
                parm.Add("toY", "0");
                tutorialLists.Add(new TutorialInfo(TutorialType.REDLINE, parm));
                //第二步：添加小手滑动提示
                parm = new Dictionary<string, string>();
                parm.Add("fromX", "-2.5");
                parm.Add("fromY", "-2.54");
                parm.Add("toX", "2.5");
                parm.Add("toY", "-1.59");
                parm.Add("speed", "0.08");
                parm.Add("tolerance", "1.5");
                parm.Add("text_offsetx", "-0.3");
                parm.Add("text_offsety", "0.9");
                tutorialLists.Add(new TutorialInfo(TutorialType.HAND, parm));
                //第三步：添加小手滑动提示
                parm = new Dictionary<string, string>();
                parm.Add("fromX", "-2.5");
                parm.Add("fromY", "2.5");
                parm.Add("toX", "2.5");
                parm.Add("toY", "1.5");
                parm.Add("speed", "0.08");
                parm.Add("tolerance", "1.5");
                parm.Add("text_offsetx", "-0.3");
                parm.Add("text_offsety", "-0.9");
                tutorialLists.Add(new TutorialInfo(TutorialType.HAND, parm));
            }

            // Index 1 points at the last of the two steps spawned just below.
            _contexts.game.ReplaceTutorial(data.Id, 1, tutorialLists);
            CreateTutorial(tutorialLists[0]);
            CreateTutorial(tutorialLists[1]);
        }
    }

    public static GameEntity CreateTutorial(TutorialInfo info)
    {
        GameEntity entity = Contexts.sharedInstance.game.CreateEntity();
        entity.AddTutorialStep(info);
        // The asset selects the step's visual and triggers asset loading; other step types get no
        // asset.
        if(info.type == TutorialType.HAND)
            entity.AddAsset("TutorialHand");
        else if (info.type == TutorialType.REDLINE)
            entity.AddAsset("TutorialRedLineHand");
        return entity;
    }
}
