/*
 * Turns map configs into placed objects and keeps only the part of the map near the ball active.
 * An init event sets the mode and resets progress. GetSceneElements randomly lays out a column of
 * nodes plus extra objects, GetMap sorts them by height and measures them, and Draw instantiates
 * each one into a MapScene band chosen by its y. Each later ball position update moves a band
 * index forward, shows the next band and hides or destroys the previous one. Challenge mode also
 * appends a fresh map on top when the ball nears the last band.
 */
using System.Collections.Generic;
using System.Linq;
using EasyMessageSystem;
using UnityEngine;

public class MapManager : MessageSystemBehaviour {
        public Transform Map;
        [Header ("ThirdObj预设")]
        public GameObject NodePref;
        public GameObject AccelerateAreaPref;
        public GameObject AccelerateBallPref;
        public GameObject DecelerateLinePref;
        public GameObject ObstaclePref;
        public GameObject Obstacle2Pref;
        /// <summary>
        /// Bands in bottom-to-top order, with list index equal to band number. Challenge mode nulls
        /// passed entries instead of removing them, which keeps that mapping.
        /// </summary>
        List<MapScene> MapScenes = new List<MapScene> ();
        int CurrentBallSceneIndex = 0;
        /// <summary>
        /// Index of the band whose checkpoint has already fired. -1 means none yet, so band 0's
        /// checkpoint can still fire.
        /// </summary>
        int CurrentBallCheckPointIndex = -1;

        GameMode Mode;

        /// <summary>
        /// Keeps CheckBallPosition, which indexes MapScenes, from running before any map has been
        /// drawn.
        /// </summary>
        bool DidMapInitFinish = false;

        HashSet<MapSceneElement> CurrentMapSceneElements;

        private void Awake () {
                RegisterEvent ("Map.InitLevelModeMap", InitLevelModeMap);
                RegisterEvent ("Map.InitChallengeModeMap", InitChallengeModeMap);
                RegisterEvent ("Ball.UpdatePosition", CheckBallPosition);
                RegisterEvent ("Map.GenerateThirdObjAtPosition", GenerateThirdObjAtPosition);
                RegisterEvent ("Map.GenerateSecondNode", GenerateSecondNode);
        }

        private void CheckBallPosition (EventMessage msg) {
                if (!DidMapInitFinish) {
                        return;
                }

                Ball ball = msg.getParam<Ball> ();
                Vector3 ballPos = ball.transform.position;
                // The checkpoint is the band's vertical midpoint. Comparing against
                // CurrentBallCheckPointIndex makes it fire once per band, even though updates keep
                // arriving while the ball stays above the midpoint.
                if (ballPos.y > MapScenes[CurrentBallSceneIndex].CheckPointY && CurrentBallCheckPointIndex != CurrentBallSceneIndex) {
                        CurrentBallCheckPointIndex = CurrentBallSceneIndex;
                        OnBallArriveCheckPoint ();
                }

                // This check runs after the checkpoint test, so an update that is past both the
                // midpoint and the end still handles the checkpoint of the band being left. For
                // example, a band spanning world y 0 to 10 fires above 5 and hands over to the
                // next band above 10.
                if (ballPos.y > MapScenes[CurrentBallSceneIndex].WorldEndY) {
                        OnBallEnterNewScene ();
                }
        }

        private void GenerateSecondNode (EventMessage msg) {
                Dictionary<string, object> param = new Dictionary<string, object> ();
                List<ThirdObjType> types = new List<ThirdObjType> ();
                types.Add (ThirdObjType.CommonNode1);
                param.Add ("Name", "Example");
                param.Add ("Types", types);
                // Puts a size-1 common node named Example 1.5 units up, using the same path as the
                // tutorial objects.
                param.Add ("Position", Vector3.up * 1.5f);
                GenerateThirdObjAtPosition (param);
        }

        private void GenerateThirdObjAtPosition (EventMessage msg) {
                Dictionary<string, object> param = msg.getParam<Dictionary<string, object>> ();
                GenerateThirdObjAtPosition (param);
        }

        /// <summary>
        /// Requires the keys Name (string), Types (List of ThirdObjType) and Position (Vector3); a
        /// missing key or a wrong type throws on these casts. The object is placed in world space
        /// and is not parented to any band, so hiding or destroying bands leaves it alone.
        /// </summary>
        private void GenerateThirdObjAtPosition (Dictionary<string, object> param) {
                string name = (string) param["Name"];
                List<ThirdObjType> types = (List<ThirdObjType>) param["Types"];
                Vector3 position = (Vector3) param["Position"];

                GameObject thirdObj = GetThirdObj (types);
                thirdObj.transform.position = position;
                thirdObj.name = name;
        }

        private void OnBallArriveCheckPoint () {
                // For example, with bands 0 to 3 and the ball reaching band 1's checkpoint, band 0
                // is hidden or destroyed and band 2 is shown. At band 2's checkpoint, 2 + 2 equals
                // 4, so challenge mode appends the next map while the ball is still one band below
                // the top.
                int lastSceneIndex = CurrentBallSceneIndex - 1;
                int nextSceneIndex = CurrentBallSceneIndex + 1;
                if (lastSceneIndex >= 0) {
                        switch (Mode) {
                                case GameMode.LevelMode:
                                        // Level mode only deactivates the band, so its objects
                                        // stay in the scene.
                                        MapScenes[lastSceneIndex].TranRef.gameObject.SetActive (false);
                                        break;
                                case GameMode.ChallengeMode:
                                        Destroy (MapScenes[lastSceneIndex].TranRef.gameObject);
                                        MapScenes[lastSceneIndex] = null;
                                        break;
                        }
                }

                if (nextSceneIndex < MapScenes.Count) {
                        // Bands that Draw left inactive are shown here, one band ahead of the
                        // ball.
                        MapScenes[nextSceneIndex].TranRef.gameObject.SetActive (true);
                }

                if (CurrentBallSceneIndex + 2 == MapScenes.Count) {
                        switch (Mode) {
                                case GameMode.LevelMode:
                                        break;
                                case GameMode.ChallengeMode:
                                        FillChallengeModeMap ();
                                        break;
                        }
                }
        }

        private void OnBallEnterNewScene () {
                // The index stops at the last band; the ball keeps that band current until more
                // bands are appended.
                if (CurrentBallSceneIndex + 1 < MapScenes.Count) {
                        CurrentBallSceneIndex++;
                }
        }

        #region ModeMap
        /// <summary>
        /// Map y at which the next challenge map begins, advanced by each map's length. Level maps
        /// are drawn from 0.
        /// </summary>
        float BaseDrawY;
        private void InitLevelModeMap (EventMessage msg) {
                Mode = GameMode.LevelMode;
                CurrentBallSceneIndex = 0;
                CurrentBallCheckPointIndex = -1;

                MapConfig mapCfg = msg.getParam<MapConfig> ();
                Map map = GetMap (mapCfg);
                Draw (map);

                // Listeners receive the Map, with its config, sorted elements and length, before
                // ball checks are enabled.
                EventManager.instance.notify ("Map.MapInitFinish", new EventMessage (map));
                DidMapInitFinish = true;
        }

        List<MapConfig> ChallengeModeMapConfigs;
        int ChallengeIndex = 0;
        private void InitChallengeModeMap (EventMessage msg) {
                ChallengeModeMapConfigs = msg.getParam<List<MapConfig>> ();
                Mode = GameMode.ChallengeMode;
                ChallengeIndex = 0;
                CurrentBallSceneIndex = 0;
                CurrentBallCheckPointIndex = -1;

                // Only the first challenge map is drawn here; later maps come from
                // OnBallArriveCheckPoint.
                FillChallengeModeMap ();
                DidMapInitFinish = true;
        }

        private void FillChallengeModeMap () {
                // ChallengeIndex is 1-based, so the first fill uses index 1, which is the first
                // config.
                ChallengeIndex++;
                MapConfig mapCfg = GetChallengeModeConfig (ChallengeIndex);
                Map map = GetMap (mapCfg, BaseDrawY);
                Draw (map);
                // For example, base 0 and a top node at 40 give MapLength 40. The next map is then
                // laid out from 40, and its bands continue from the band numbers already in use.
                BaseDrawY += map.MapLength;
        }

        private MapConfig GetChallengeModeConfig (int challengeIndex) {
                // Indexes past the end of the list reuse the last config; with three configs,
                // fills 3, 4, 5 and onward all use the third.
                int maxCfgIndex = ChallengeModeMapConfigs.Count;
                int cfgIndex = challengeIndex > maxCfgIndex ? maxCfgIndex : challengeIndex;
                return ChallengeModeMapConfigs[cfgIndex - 1];
        }

        private void Draw (Map map) {
                // Elements arrive sorted by y, so band indices never decrease. A new band is
                // needed only when the index equals MapScenes.Count.
                for (int i = 0; i < map.MapSceneElementList.Count; i++) {
                        MapSceneElement ele = map.MapSceneElementList[i];
                        GameObject thirdObj = GetThirdObj (ele.Type);

                        // If MapConfig.MapSceneHeight were 10, an element at y 23.5 would go into
                        // band 2.
                        int mapSceneIndex = (int) (ele.Position.y / MapConfig.MapSceneHeight);
                        MapScene mapScene;
                        if (mapSceneIndex == MapScenes.Count) {
                                mapScene = GenerateMapScene (mapSceneIndex);

                                // The band created for a map's first element starts active; bands
                                // created for later elements start hidden.
                                if (i == 0) {
                                        mapScene.TranRef.gameObject.SetActive (true);
                                } else {
                                        mapScene.TranRef.gameObject.SetActive (false);
                                }

                                MapScenes.Add (mapScene);
                        } else {
                                mapScene = MapScenes[mapSceneIndex];
                        }

                        thirdObj.transform.parent = mapScene.TranRef;
                        // Bands sit at local zero under this object, so an element's position
                        // inside its band equals its map coordinates. Bands group objects for
                        // activation only, not for placement.
                        thirdObj.transform.localPosition = ele.Position;
                }
        }

        private MapScene GenerateMapScene (int index) {
                GameObject go = new GameObject ("MapScene-" + index);
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;

                MapScene ms = new MapScene ();
                ms.TranRef = go.transform;
                // For example, band 2 with a height of 10 spans local y 20 to 30;
                // InitWorldPositionY then converts that span to world values.
                ms.LocalBeginY = index * MapConfig.MapSceneHeight;
                ms.LocalEndY = ms.LocalBeginY + MapConfig.MapSceneHeight;
                ms.InitWorldPositionY ();

                return ms;
        }

        private GameObject GetThirdObj (List<ThirdObjType> types) {
                // types[0] decides what is built: a common node of a given size, or a non-node
                // object chosen by prefab.
                bool isNode = IsNodeType (types[0]);
                if (isNode) {
                        int size = 1;
                        switch (types[0]) {
                                case ThirdObjType.CommonNode1:
                                        size = 1;
                                        break;
                                case ThirdObjType.CommonNode2:
                                        size = 2;
                                        break;
                                case ThirdObjType.CommonNode3:
                                        size = 3;
                                        break;
                        }

                        GameObject obj = Instantiate (NodePref);
                        Node node = obj.GetComponent<Node> ();
                        node.NodeSize = size;

                        // A second entry is read as an enhancement, and any entries after it are
                        // ignored.
                        if (types.Count > 1) {
                                EnhanceNode (node, types[1]);
                        } else {
                                node.Type = NodeType.Common;
                        }

                        // Init runs only after NodeSize and Type are set, because it reads both.
                        node.Init ();

                        return obj;
                } else {
                        GameObject pref = NonNodeThirdObjTypeToPref (types[0]);
                        return Instantiate (pref);
                }
        }

        private void EnhanceNode (Node node, ThirdObjType enhanceType) {
                // Any other type leaves node.Type at its default enum value.
                switch (enhanceType) {
                        case ThirdObjType.SnipeNode:
                                node.Type = NodeType.Snipe;
                                break;
                        case ThirdObjType.UnstableNode:
                                node.Type = NodeType.Unstable;
                                break;
                        default:
                                break;
                }
        }

        private GameObject NonNodeThirdObjTypeToPref (ThirdObjType type) {
                switch (type) {
                        case ThirdObjType.AccelerateLine:
                                return AccelerateAreaPref;
                        case ThirdObjType.AccelerateBall:
                                return AccelerateBallPref;
                        case ThirdObjType.DecelerateLine:
                                return DecelerateLinePref;
                        case ThirdObjType.Obstacle:
                                return ObstaclePref;
                        case ThirdObjType.Obstacle2:
                                return Obstacle2Pref;
                        default:
                                return null;
                }
        }

        private Map GetMap (MapConfig mapConfig, float baseDrawY = 0) {
                HashSet<MapSceneElement> mapSceneEles = GetSceneElements (mapConfig, baseDrawY);
                List<MapSceneElement> mapSceneEleList = mapSceneEles.ToList ();
                mapSceneEleList.Sort (SortMapScenes);

                // After sorting, the last element is the highest. Extra objects sit between two
                // nodes, so this is the top node, and MapLength is the sum of the node gaps. For
                // example, base 10 and a top node at 52 give 42.
                float mapLength = mapSceneEleList[mapSceneEleList.Count - 1].Position.y - baseDrawY;

                return new Map () { Config = mapConfig, MapSceneElementList = mapSceneEleList, MapLength = mapLength };
        }

        private int SortMapScenes (MapSceneElement a, MapSceneElement b) {
                if (a.Position.y > b.Position.y) {
                        return 1;
                } else if (a.Position.y == b.Position.y) {
                        return 0;
                } else {
                        return -1;
                }
        }
        #endregion

        #region Algorithem
        public static HashSet<MapSceneElement> GetSceneElements (MapConfig cfg, float baseDrawY) {
                return GetSceneElements (cfg.NodeCount, cfg.NodeSpace, cfg.AdditionalDifficulty, cfg.InterstringPointDensity, cfg.ThirdObjTypes, baseDrawY);
        }

        private static HashSet<MapSceneElement> GetSceneElements (int nodeCount, Vector2 nodeSpace, int additionalDifficulty, int interstringPointDensity, HashSet<ThirdObjType> thirdObjTypes, float baseDrawY) {
                // None of these checks stops generation; the code continues after each one.
                if (additionalDifficulty != 0 && interstringPointDensity <= 0) {
                        Log.e ("additionalDifficulty is not 0 but interstringPointDensity is negative or 0.");
                }
                List<ThirdObjType> positiveThirdObjs = new List<ThirdObjType> ();
                List<ThirdObjType> negativeThirdObjs = new List<ThirdObjType> ();
                List<ThirdObjType> nodeThirdObjs = new List<ThirdObjType> ();

                // Every non-node type, enhancement types included, is sorted by the sign of its
                // difficulty from MapConfig.ThirdObjToDifficulty: above 0 goes to the positive
                // list, and 0 or below goes to the negative list. A type missing from that
                // dictionary throws here.
                foreach (ThirdObjType type in thirdObjTypes) {
                        //可交互节点单独处理
                        if (IsNodeType (type)) {
                                nodeThirdObjs.Add (type);
                                continue;
                        }

                        int difficulty = MapConfig.ThirdObjToDifficulty[type];
                        if (difficulty > 0) {
                                positiveThirdObjs.Add (type);
                        } else {
                                negativeThirdObjs.Add (type);
                        }

                }

                if (interstringPointDensity >= 0) {
                        if (additionalDifficulty == 0 && (positiveThirdObjs.Count * negativeThirdObjs.Count == 0)) {
                                Log.e ("additionalDifficulty is zero but positiveThirdObjs or negativeThirdObjs is empty.");
                        }
                }
                if (additionalDifficulty > 0 && positiveThirdObjs.Count == 0) {
                        Log.e ("additionalDifficulty is positive but positiveThirdObjs is empty.");
                }
                if (additionalDifficulty < 0 && negativeThirdObjs.Count == 0) {
                        Log.e ("additionalDifficulty is negative but negativeThirdObjs is empty.");
                }

                HashSet<MapSceneElement> elements = new HashSet<MapSceneElement> ();

                float mapLength = baseDrawY;
                //基础节点集合
                List<MapSceneElement> nodeEles = new List<MapSceneElement> ();
                //基础节点
                for (int i = 0; i < nodeCount; i++) {
                        // Unity's float Random.Range includes both ends. For example, base 0 with
                        // gaps 3, 4 and 5 puts nodes at y 3, 7 and 12, each at a random x from -2
                        // to 2.
                        float rangeY = Random.Range (nodeSpace.x, nodeSpace.y);
                        mapLength += rangeY;

                        Vector2 position = new Vector2 (Random.Range (-2f, 2f), mapLength);
                        MapSceneElement ele = new MapSceneElement ();
                        // The config must list at least one node type; otherwise this index is out
                        // of range.
                        ele.Type.Add (nodeThirdObjs[Random.Range (0, nodeThirdObjs.Count)]);
                        ele.Position = position;

                        elements.Add (ele);
                        nodeEles.Add (ele);
                }

                //有趣添加物
                if (interstringPointDensity != -1) {
                        bool DoCurrentAdditionalDifficultyIsSatisfied = true;

                        // A density of -1 skips this whole block. Otherwise integer division
                        // allows one extra object per density nodes: 20 nodes at density 5 give 4,
                        // and 7 nodes at density 5 give 1.
                        int interstringPointCount = nodeCount / interstringPointDensity;
                        int count = 0;
                        HashSet<int> nodeIndexWithThirdType = new HashSet<int> ();
                        int temporyAdditionalDifficulty = additionalDifficulty;

                        //先集中处理指定难度游戏物
                        if (additionalDifficulty != 0 && interstringPointCount > 0) {
                                // With a target set, the list matching the target's sign is cycled
                                // in order, and each pick subtracts its difficulty from the
                                // remaining amount.
                                List<ThirdObjType> usedThirdObject = (additionalDifficulty > 0 ? positiveThirdObjs : negativeThirdObjs);
                                while (true) {
                                        ThirdObjType type = usedThirdObject[count % usedThirdObject.Count];
                                        AddTypeInBaseNodesMap (type, elements, mapLength, nodeEles, nodeIndexWithThirdType);
                                        count++;
                                        temporyAdditionalDifficulty -= MapConfig.ThirdObjToDifficulty[type];

                                        // The limit is tested before the target. A pick that fills
                                        // the last slot while the remainder is still on the
                                        // target's side marks the target unmet, and the random
                                        // pass is skipped.
                                        if (count == interstringPointCount) {
                                                // x >> 31 is -1 for a negative int and 0 otherwise,
                                                // so these tests compare signs, with 0 counting as
                                                // non-negative. For example, with target 3, a limit
                                                // of 4 and picks worth 2, the remainder goes 1 and
                                                // then -1. The sign flips before the limit, so the
                                                // target is met and two slots are left for the
                                                // random pass.
                                                if ((additionalDifficulty >> 31) == (temporyAdditionalDifficulty >> 31)) {
                                                        Log.e ("interestingObjCount is not enough");
                                                        DoCurrentAdditionalDifficultyIsSatisfied = false;
                                                }
                                                break;
                                        }
                                        if (temporyAdditionalDifficulty == 0 || ((additionalDifficulty >> 31) != (temporyAdditionalDifficulty >> 31))) {
                                                if (count < interstringPointCount) {
                                                        DoCurrentAdditionalDifficultyIsSatisfied = true;
                                                        break;
                                                }
                                        }
                                }
                        }

                        //视情况符合指定难度，和添加道具数量，剩余道具随机使用
                        if (DoCurrentAdditionalDifficultyIsSatisfied) {
                                // Remaining slots draw at random from the positive list while the
                                // remainder is 0 or above, and from the negative list when it is
                                // below, which pulls it back toward 0. If the needed list is
                                // empty, the leftover slots stay unused. With no target, this pass
                                // starts on the positive list.
                                while (count < interstringPointCount) {
                                        List<ThirdObjType> usedThirdObject;
                                        if (temporyAdditionalDifficulty >= 0) {
                                                if (positiveThirdObjs.Count > 0) {
                                                        usedThirdObject = positiveThirdObjs;
                                                } else {
                                                        Log.i ("positiveThirdObjs is 0");
                                                        break;
                                                }
                                        } else {
                                                if (negativeThirdObjs.Count > 0) {
                                                        usedThirdObject = negativeThirdObjs;
                                                } else {
                                                        Log.i ("negativeThirdObjs is 0");
                                                        break;
                                                }
                                        }

                                        ThirdObjType type = usedThirdObject[Random.Range (0, usedThirdObject.Count)];
                                        AddTypeInBaseNodesMap (type, elements, mapLength, nodeEles, nodeIndexWithThirdType);
                                        count++;
                                        temporyAdditionalDifficulty -= MapConfig.ThirdObjToDifficulty[type];
                                }
                        }

                }
                return elements;
        }

        private static void AddTypeInBaseNodesMap (ThirdObjType type, HashSet<MapSceneElement> mapSceneElements, float mapLength, List<MapSceneElement> nodeEles, HashSet<int> nodeIndexWithThirdType) {
                // Enhance types attach to a random base node that has no enhancement yet. If every
                // node already has two types this loop never ends. An ordinary object that finds
                // every gap from node 3 taken is left out.
                if (IsEnhanceNodeType (type)) {
                        //强化节点处理
                        MapSceneElement nEle = null;
                        while (nEle == null || nEle.Type.Count >= 2) {
                                nEle = nodeEles[Random.Range (0, nodeEles.Count)];
                        }
                        nEle.Type.Add (type);
                } else {
                        //普通游戏物处理
                        if (nodeIndexWithThirdType.Count >= nodeEles.Count - 4) {
                                return;
                        }
                        // Unity's int Random.Range excludes its upper bound, so slots are node
                        // indices 3 to Count-2, which is Count-4 of them. For example, 10 nodes
                        // allow indices 3 to 8, or six objects.
                        int nodeIndex = Random.Range (3, nodeEles.Count - 1);
                        while (nodeIndexWithThirdType.Contains (nodeIndex)) {
                                nodeIndex = Random.Range (3, nodeEles.Count - 1);
                        }

                        nodeIndexWithThirdType.Add (nodeIndex);
                        int nextNodeIndex = nodeIndex + 1;
                        // The object goes halfway in height between its node and the next one, so
                        // it is always below the top node. For example, nodes at y 7 and 12 give
                        // 9.5.
                        float positionY = (nodeEles[nodeIndex].Position + nodeEles[nextNodeIndex].Position).y / 2.0f;

                        Vector2 position = new Vector2 (Random.Range (-2f, 2f), positionY);
                        MapSceneElement ele = new MapSceneElement ();
                        ele.Type.Add (type);
                        ele.Position = position;

                        mapSceneElements.Add (ele);
                }
        }

        public static bool IsNodeType (ThirdObjType type) {
                switch (type) {
                        case ThirdObjType.CommonNode1:
                        case ThirdObjType.CommonNode2:
                        case ThirdObjType.CommonNode3:
                                return true;
                        default:
                                return false;
                }
        }

        public static bool IsEnhanceNodeType (ThirdObjType type) {
                switch (type) {
                        case ThirdObjType.SnipeNode:
                        case ThirdObjType.UnstableNode:
                                return true;
                        default:
                                return false;
                }
        }
        #endregion
}
