/*
 * Responds to Game.InitTutorials, which carries a level index, by showing that level's tutorial
 * panels and requesting, through events handled by MapManager, an example object placed just above
 * the start. Levels below 4 take the beginner path in BeginnerTutorial. Those levels, and levels
 * that LevelsManager says need no tutorial, only get the plain node from Map.GenerateSecondNode.
 * Other levels get the panel for their tutorial type and an object of that type sent with
 * Map.GenerateThirdObjAtPosition.
 */
using System.Collections.Generic;
using EasyMessageSystem;
using UnityEngine;
using UnityEngine.UI;

public class TutorialsManager : MessageSystemBehaviour {
        public GameObject TutorialForNewPlayer;
        public GameObject TutorialTextForNewPlayer;
        public Image Step1ImgInTutorialTextForNewPlayer;
        public Sprite NewControlImgForStpe1InTutorialTextForNewPlayer;
        public GameObject TutorialForHighlightNode;
        public GameObject TutorialForPerfect;
        public GameObject TutorialForDiffrentSizeNode;
        public GameObject TutorialForUnstableNode;
        public GameObject TutorialForSnipeNode;
        public GameObject TutorialForObstacle;
        public GameObject TutorialForAccelerateLine;
        public GameObject TutorialForAccelerateBall;
        public GameObject TutorialForDecelerateLine;

        private void Awake () {
                RegisterEvent ("Game.InitTutorials", InitTutorials);
        }

        private void InitTutorials (EventMessage msg) {
                int levelIndex = msg.getParam<int> ();
                // BeginnerTutorial runs first and shows its own panels; its result decides whether
                // the per-type tutorial is skipped.
                bool didUsedBeginnerTutorials = BeginnerTutorial (levelIndex);
                if (didUsedBeginnerTutorials || !LevelsManager.Instance.DidLevelNeedShowTutorial (levelIndex)) {
                        EventManager.instance.notify ("Map.GenerateSecondNode", null);
                } else {
                        List<ThirdObjType> types = new List<ThirdObjType> ();
                        // The default spot is 1.7 units up at x 0, while the plain second node
                        // goes to 1.5.
                        Vector3 position = Vector3.up * 1.7f;
                        ThirdObjType tutorialtype = LevelsManager.Instance.GetTutorialType (levelIndex);
                        switch (tutorialtype) {
                                case ThirdObjType.CommonNode2:
                                        {
                                                TutorialForDiffrentSizeNode.SetActive (true);
                                                break;
                                        }
                                case ThirdObjType.CommonNode3:
                                        {
                                                TutorialForDiffrentSizeNode.SetActive (true);
                                                break;
                                        }
                                case ThirdObjType.UnstableNode:
                                        {
                                                // An enhancement is not a node by itself, so
                                                // CommonNode2 goes first. GetThirdObj reads types[0]
                                                // as the node size and types[1] as the enhancement,
                                                // which yields a size-2 Unstable or Snipe node.
                                                types.Add (ThirdObjType.CommonNode2);
                                                TutorialForUnstableNode.SetActive (true);
                                                break;
                                        }
                                case ThirdObjType.SnipeNode:
                                        {
                                                types.Add (ThirdObjType.CommonNode2);
                                                TutorialForSnipeNode.SetActive (true);
                                                break;
                                        }
                                case ThirdObjType.Obstacle:
                                        {
                                                TutorialForObstacle.SetActive (true);
                                                // The obstacle moves to x -2.6 at the same height.
                                                position += Vector3.right * -2.6f;
                                                break;
                                        }
                                case ThirdObjType.AccelerateLine:
                                        {
                                                TutorialForAccelerateLine.SetActive (true);
                                                break;
                                        }
                                case ThirdObjType.AccelerateBall:
                                        {
                                                TutorialForAccelerateBall.SetActive (true);
                                                break;
                                        }
                                case ThirdObjType.DecelerateLine:
                                        {
                                                TutorialForDecelerateLine.SetActive (true);
                                                break;
                                        }
                        }

                        // The tutorial type is appended last. For node sizes and non-node objects
                        // it is the only entry, and for enhancements it is the second. A type with
                        // no case above is still placed, just without a panel.
                        types.Add (tutorialtype);

                        // The handler casts these three keys back by exact name and type, so
                        // Position must be a Vector3 and Types a List of ThirdObjType.
                        Dictionary<string, object> param = new Dictionary<string, object> ();
                        param.Add ("Name", "Example");
                        param.Add ("Types", types);
                        param.Add ("Position", position);
                        EventManager.instance.notify ("Map.GenerateThirdObjAtPosition", new EventMessage (param));
                }
        }

        private bool BeginnerTutorial (int levelIndex) {
                // Any index below 4 returns true even when no case matches, such as 0, so those
                // levels never reach the per-type tutorial.
                if (levelIndex >= 4) {
                        return false;
                }

                switch (levelIndex) {
                        case 1:
                                {
                                        TutorialForNewPlayer.SetActive (true);
                                        // Level 1 also starts the finger animation, opens the text
                                        // dialog and swaps the step-1 image to the new control
                                        // sprite.
                                        TutorialForNewPlayer.GetComponent<FingerAni> ().CommonClick (0.75f, 1.5f);
                                        TutorialTextForNewPlayer.GetComponent<Dialog> ().setDialogVisiable (true);
                                        Step1ImgInTutorialTextForNewPlayer.sprite = NewControlImgForStpe1InTutorialTextForNewPlayer;
                                        break;
                                }

                        case 2:
                                {
                                        TutorialForHighlightNode.GetComponent<Dialog> ().setDialogVisiable (true);
                                        break;
                                }
                        case 3:
                                {
                                        TutorialForPerfect.GetComponent<Dialog> ().setDialogVisiable (true);
                                        break;
                                }
                }

                return true;
        }
}
