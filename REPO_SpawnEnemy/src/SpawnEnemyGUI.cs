/*
 * Draws an IMGUI window, toggled with Insert, that lists current enemies and spawns a chosen enemy
 * setup. A coroutine started in Start refreshes the local player and the enemy cache every half
 * second, and OnGUI reads that cache each frame. The window routes to a Chinese page, an English
 * page or an info page that numbers the entries of the difficulty-3 enemy list. The number typed
 * on either language page indexes that same list in TrySpawnEnemy, which picks a position and
 * hands off to SpawnEnemy. fontSize, debugText, textFieldValue and SpawnRandomPos are shared by
 * both language pages, so a change on one shows on the other.
 */
using BepInEx.Configuration;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Photon.Pun;
using BepInEx.Logging;
using System.Collections;

namespace REPO_SpawnEnemy
{
    public class SpawnEnemyGUI : MonoBehaviour
    {
        /// <summary>
        /// Each button press changes this by 2, and it is clamped to at least 1, so starting at 12
        /// it steps 10, 8, 6, 4, 2, then 1.
        /// </summary>
        private int fontSize = 12; //初始字体大小
        private bool ShowGUI = false; // 控制GUI菜单显示
        private Vector2 enemyScrollPosition = Vector2.zero; //控件位置
        /// <summary>
        /// This value is kept across frames and page switches. It is parsed only when the spawn
        /// button is pressed, so any text may sit here.
        /// </summary>
        private string textFieldValue = ""; //怪物编号
        private GUIStyle customLabelStyle; // 自定义样式1
        private GUIStyle customButtonStyle; // 自定义样式2
        private GUIStyle customTextFieldStyle; // 自定义样式3
        /// <summary>
        /// The styles must be built inside OnGUI because GUI.skin is only usable there. This flag
        /// makes sure they are built only on the first call.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// This status line is shown at the bottom of both language pages. Once a local player is
        /// found, the coroutine overwrites it every half second, so spawn or font messages may only
        /// show briefly.
        /// </summary>
        private string debugText = "等待游戏进行...waiting for start game...";
        /// <summary>
        /// The coroutine sets this field. It is used only to decide whether the enemy cache gets
        /// refreshed.
        /// </summary>
        private PlayerController localPlayer;            
        //GUI大小
        private Rect windowRect = new Rect(Screen.width - 610, 10, 600, 464);
        /// <summary>
        /// The coroutine replaces this whole list on each pass. The table therefore shows enemies
        /// as of the last refresh, which can be up to half a second old.
        /// </summary>
        private List<EnemyHealth> cachedEnemies = new List<EnemyHealth>(); // 缓存的敌人对象
        /// <summary>
        /// When true, TrySpawnEnemy uses the level path point farthest from the level generator.
        /// When false, it uses a point 2 units ahead of the main camera.
        /// </summary>
        private bool SpawnRandomPos = false;
        /// <summary>
        /// This is the index of the page tab: 0 for the Chinese page, 1 for the English page, 2 for
        /// the enemy number list.
        /// </summary>
        private int selected = 0;
        //缓存
        private IEnumerator UpdateEnemiesCoroutine(float interval)
        {
            while (true)
            {
                yield return new WaitForSeconds(interval);
                if (LevelGenerator.Instance == null)
                    continue;

                // 更新本地玩家引用
                PlayerController[] players = FindObjectsOfType<PlayerController>();
                // The local player is taken to be the first active controller that has a local
                // camera object.
                localPlayer = players.FirstOrDefault(p =>
                    p.cameraGameObjectLocal != null &&
                    p.isActiveAndEnabled);

                if (localPlayer == null)
                    continue;

                // 更新敌人列表
                cachedEnemies =
                    FindObjectsOfType<EnemyHealth>().ToList();

                debugText = "可以正常使用了,编号每把都不一样哦,have fun!";
            }
        }
        private void Start() //开始协程
        {
            // 0.5 seconds is the refresh interval for both the local player and the enemy cache.
            StartCoroutine(UpdateEnemiesCoroutine(0.5f));
        }
        private void Update()
        {
            // Insert flips the window's visibility. The styles are still built on the first OnGUI
            // even while the window is hidden.
            if (Input.GetKeyDown(KeyCode.Insert))
            {
                ShowGUI = !ShowGUI;
            }

        }
        private void OnGUI()
        {
            if (!isInitialized)
            {
                InitializeGUIStyles();
                isInitialized = true;
            }
            if (ShowGUI)
            {
                // Window id 1 is used, and the returned rect is stored and passed back each frame,
                // so a drag by the title strip is kept.
                windowRect = GUI.Window(1, windowRect, WindowsFunc, "");
            }
        }
        // 初始化样式
        private void InitializeGUIStyles()
        {
            // Each style copies the current skin, so only the font size differs from the defaults.
            customLabelStyle = new GUIStyle(GUI.skin.label);
            customLabelStyle.fontSize = fontSize;
            customButtonStyle = new GUIStyle(GUI.skin.button);
            customButtonStyle.fontSize = fontSize;
            customTextFieldStyle = new GUIStyle(GUI.skin.textField);
            customTextFieldStyle.fontSize = fontSize;
        }
        private void WindowsFunc(int id)
        {
            // This style is rebuilt on every call, so the title always follows fontSize plus 2.
            GUIStyle customTitleStyle = new GUIStyle(GUI.skin.label) { alignment = TextAnchor.MiddleCenter, fontSize = fontSize + 2, fontStyle = FontStyle.Bold, normal = { textColor = Color.yellow } };
            GUI.Label(new Rect(0, 0, windowRect.width, 25), "怪物生成SpawnEnemy V1.0.1 by傀鹏(VelsaVo)&zenlario(Norletia)", customTitleStyle);
            // Only the top strip, 25 pixels high and holding the title, drags the window.
            GUI.DragWindow(new Rect(0, 0, windowRect.width, 25));
            GUILayout.Space(10);

            selected = GUILayout.SelectionGrid(selected, new string[] { "中文菜单", "ENG Menu", "说明/Info" }, 3);

            // The styles are reused, so the size chosen by last frame's buttons is pushed into
            // them here before any page draws.
            customLabelStyle.fontSize = fontSize; // 更新字体大小
            customButtonStyle.fontSize = fontSize;
            customTextFieldStyle.fontSize = fontSize;

            // When gameMode is 1 and this client is not the master client, no page is drawn,
            // whatever tab is selected. Only the host-only label appears.
            if (GameManager.instance.gameMode == 1 && !PhotonNetwork.IsMasterClient)
            {
                GUILayout.Label("仅主机可用!", customLabelStyle,GUILayout.Width(100));
            }
            else
            switch (selected)
            {
                case 0:
                        WindowsFunc_CN(); //中文GUI
                        break;
                case 1:
                        WindowsFunc_ENG();//ENG GUI
                        break;
                case 2:
                        WindowsFunc_ENEMY(); // 给调试者提供怪物id
                    break;
            }
        }

        /// <summary>
        /// This Chinese page draws the enemy table with kill and teleport buttons, the spawn
        /// controls, the font buttons and the status line.
        /// </summary>
        private void WindowsFunc_CN() //中文Windows功能
        {
            
            GUILayout.BeginHorizontal();
            GUILayout.Label("怪物名", customLabelStyle, GUILayout.Width(100));
            GUILayout.Label("HP", customLabelStyle, GUILayout.Width(100));
            GUILayout.Label("操作", customLabelStyle, GUILayout.Width(130));
            GUILayout.EndHorizontal();
            enemyScrollPosition = GUILayout.BeginScrollView(enemyScrollPosition, GUILayout.Width(500), GUILayout.Height(200));

            if (cachedEnemies != null && cachedEnemies.Count > 0)
            {
                foreach (var enemyHealth in cachedEnemies)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(enemyHealth.enemy.EnemyParent.enemyName, customLabelStyle, GUILayout.Width(100));
                    GUILayout.Label(enemyHealth.healthCurrent.ToString()+"/"+enemyHealth.health.ToString(),customLabelStyle, GUILayout.Width(100));

                    if (GUILayout.Button("死", customButtonStyle))
                    {
                        // The enemy's current health is passed as the damage amount, with its
                        // centre transform's forward as the direction. For example, an enemy at
                        // 80/100 gets a request for 80 damage.
                        enemyHealth.Hurt(enemyHealth.healthCurrent, enemyHealth.enemy.CenterTransform.forward);
                    }
                    if (GUILayout.Button("来", customButtonStyle))
                    {
                        // This moves the enemy to 2 units ahead of the main camera, the same point
                        // that front spawns use.
                        enemyHealth.enemy.EnemyTeleported(Camera.main.transform.position + Camera.main.transform.forward * 2f);
                    }
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.EndScrollView();
            GUILayout.Space(10);

            // 创建敌人
            GUILayout.BeginHorizontal();
            GUILayout.Label("输入怪物编号:",customLabelStyle);
            textFieldValue = GUILayout.TextField(textFieldValue,customTextFieldStyle, GUILayout.Width(200), GUILayout.Height(30));
            SpawnRandomPos = GUILayout.Toggle(SpawnRandomPos, "√:随机位置 ×:面前生成");
            if (GUILayout.Button("生成敌人", customButtonStyle))
            {
                // 尝试将输入的值转换为整数
                if (!int.TryParse(textFieldValue, out int enemyNum))
                {
                    // Text that does not parse, including an empty field, falls back to index 0,
                    // so the first listed setup is spawned.
                    debugText = "输入内容不是有效的整数！自动提交0!";
                    enemyNum = 0;
                }
                // TrySpawnEnemy checks the number against the range of the difficulty-3 list shown
                // on the info page.
                TrySpawnEnemy(enemyNum);
            }
            GUILayout.EndHorizontal();
            

            GUILayout.Space(10);
            GUILayout.BeginHorizontal();
            
            // 字体大小调整
            if (GUILayout.Button("字体大小+", customButtonStyle))
            {
                fontSize += 2;
            }
            if (GUILayout.Button("字体大小-", customButtonStyle))
            {
                fontSize -= 2;
                // The clamp keeps the size at 1 or more. From 2 it drops to 0 and is reset to 1,
                // and from 1 it would reach -1 and is also reset to 1.
                if (fontSize <= 0) { fontSize = 1; debugText = "无法再缩小字体大小"; }
            }

            GUILayout.EndHorizontal(); // 结束水平布局
            GUILayout.Space(10);

            GUILayout.Space(30); 
            GUILayout.Label("提示"+debugText, customLabelStyle);
        }



        /// <summary>
        /// This English page has the same layout and actions as the Chinese page. Unlike that page,
        /// an unparseable number here leaves debugText unchanged before spawning index 0.
        /// </summary>
        private void WindowsFunc_ENG()//ENG Windows功能
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Name", customLabelStyle, GUILayout.Width(100));
            GUILayout.Label("HP", customLabelStyle, GUILayout.Width(100));
            GUILayout.Label("Func", customLabelStyle, GUILayout.Width(130));
            GUILayout.EndHorizontal();
            enemyScrollPosition = GUILayout.BeginScrollView(enemyScrollPosition, GUILayout.Width(500), GUILayout.Height(200));
            if (cachedEnemies.Count > 0 && cachedEnemies != null)
            {
                foreach (var enemyHealth in cachedEnemies)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(enemyHealth.enemy.EnemyParent.enemyName, customLabelStyle, GUILayout.Width(100));
                    GUILayout.Label(enemyHealth.healthCurrent.ToString() + "/" + enemyHealth.health.ToString(), customLabelStyle, GUILayout.Width(100));
                    if (GUILayout.Button("Kill", customButtonStyle))
                    {
                        enemyHealth.Hurt(enemyHealth.healthCurrent, enemyHealth.enemy.CenterTransform.forward);
                    }
                    if (GUILayout.Button("TP here", customButtonStyle))
                    {
                        enemyHealth.enemy.EnemyTeleported(Camera.main.transform.position + Camera.main.transform.forward * 2f);
                    }
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.EndScrollView();
            GUILayout.Space(10);

            // 创建敌人
            GUILayout.BeginHorizontal();
            GUILayout.Label("Enter the enemy number:", customLabelStyle);
            textFieldValue = GUILayout.TextField(textFieldValue, customTextFieldStyle, GUILayout.Width(200), GUILayout.Height(30));
            SpawnRandomPos = GUILayout.Toggle(SpawnRandomPos, "√:Spawn Random Pos ×:Spawn in front");
            if (GUILayout.Button("Spawn enemy", customButtonStyle))
            {
                // 尝试将输入的值转换为整数
                if (!int.TryParse(textFieldValue, out int enemyNum))
                    enemyNum = 0;

                TrySpawnEnemy(enemyNum);
            }
            GUILayout.EndHorizontal();


            GUILayout.Space(10);
            GUILayout.BeginHorizontal();

            // 字体大小调整
            if (GUILayout.Button("FontSize+", customButtonStyle))
            {
                fontSize += 2;
            }
            if (GUILayout.Button("FontSize-", customButtonStyle))
            {
                fontSize -= 2;
                if (fontSize <= 0) { fontSize = 1; debugText = "Can't reduce font size anymore"; }
            }

            GUILayout.EndHorizontal(); // 结束水平布局

            GUILayout.Space(10);

            GUILayout.Space(30);
            GUILayout.Label("Notice" + debugText, customLabelStyle); //tips
        }

        /// <summary>
        /// The text is rebuilt every frame. Each difficulty-3 setup is numbered by its position in
        /// the list, which is the same index TrySpawnEnemy reads, and is named by its first spawn
        /// object.
        /// </summary>
        private void WindowsFunc_ENEMY() //敌人编号
        {
            int index = 0;
            string enemyList = "怪物编号/Enemy List ";
            foreach (EnemySetup enemy in EnemyDirector.instance.enemiesDifficulty3)
            {              
                // For example, the third setup in the list shows as [2] followed by the name of
                // its first prefab.
                enemyList += $"\n[{index}]{enemy.spawnObjects[0].name}";
                index += 1;
            }
            GUILayout.Label(enemyList, customLabelStyle);
            GUILayout.Label("After the enemy is generated, it will be automatically initialized and teleported to the spawn point. You can click \"TP here\" to teleport the enemy to facilitate debugging. \n 生成敌人后,敌人会自动初始化并传送到出生点,可以点'来'将怪物传送过来方便调试", customLabelStyle);
            GUILayout.Label("特别感谢傀鹏赞助本MOD", customLabelStyle);
        }
        
        // 尝试生成敌人
        private void TrySpawnEnemy(int num)
        {
            // 输入框中的敌人编号验证是否有效
            if ( num < 0 || num >= EnemyDirector.instance.enemiesDifficulty3.Count)
            {
                // Numbers outside 0 to Count-1 are refused. With 5 setups, both 5 and -1 are
                // rejected and nothing spawns.
                debugText = "无效的敌人编号/Invalid enemy ID";
                return;
            }

            // Only the difficulty-3 list is indexed, which matches the numbering on the info page.
            EnemySetup enemySetup = EnemyDirector.instance.enemiesDifficulty3[num];
            Vector3 pos;
            if (SpawnRandomPos) //随机生成
            {
                // This linear scan keeps the level path point farthest from the generator's
                // transform. On a tie the earlier point is kept, because the test is strictly
                // greater than.
                LevelPoint farthestLevelPoint = null;
                float maxDistance = 0f;
                foreach (LevelPoint levelPoint in LevelGenerator.Instance.LevelPathPoints)
                {
                    float distance = Vector3.Distance(
                                                levelPoint.transform.position,
                                                LevelGenerator.Instance.transform.position
                                                );
                    // 取离关卡生成器最远的LevelPoint
                    if (distance > maxDistance)
                    {
                        maxDistance = distance;
                        farthestLevelPoint = levelPoint;
                    }
                }
                pos = farthestLevelPoint.transform.position;
            }
            else //前方生成
            {
                 Transform cameraTransform = Camera.main.transform;
                 // The spawn point is 2 units along the camera's facing direction, the same offset
                 // the teleport buttons use.
                 pos = cameraTransform.position + cameraTransform.forward*2f;
            }
            SpawnEnemy(enemySetup, pos);
        }
        
        // 生成怪物
        private void SpawnEnemy(EnemySetup enemySetup, Vector3 pos)
        {
            // A setup with no spawn objects is skipped silently, and debugText stays as it was.
            if (enemySetup == null || enemySetup.spawnObjects == null || enemySetup.spawnObjects.Count == 0)
                return;

            // 准备生成的怪物预制体
            GameObject enemyPrefab = enemySetup.spawnObjects[0];
            if (enemyPrefab == null)
                return;

            GameObject newEnemyObject;
            // In a multiplayer room, the master client creates a room object from the prefab's
            // name under the Enemies resource path, which PUN instantiates on every client.
            // Otherwise the prefab is instantiated locally only.
            if (GameManager.Multiplayer() && PhotonNetwork.IsMasterClient)
            {
                newEnemyObject = PhotonNetwork.InstantiateRoomObject("Enemies/" + enemyPrefab.name, pos, Quaternion.identity);
            }
            else
            {
                newEnemyObject = UnityEngine.Object.Instantiate(enemyPrefab, pos, Quaternion.identity);
            }
        
            if (newEnemyObject == null)
                return;

            // 获取EnemyParent组件
            EnemyParent enemyParent = newEnemyObject.GetComponent<EnemyParent>();
            // Only the spawned root's own EnemyParent is looked up. Without one, the object stays
            // in the scene but no message is logged or shown.
            if (enemyParent== null)
                return;

            // 初始化EnemyParent的引用
            enemyParent.SetupDone = true;
            // The name that is logged and shown comes from the newly spawned EnemyParent, not from
            // the setup.
            Plugin.logger.LogInfo("SpawnEnemy/生成:" + enemyParent.enemyName);
            debugText = "Spawn Enemy/生成:" + enemyParent.enemyName;
        
        
            // Every spawn object of the setup is logged, even though only the first one was
            // spawned.
            foreach (GameObject obj in enemySetup.spawnObjects)
            {
                 Plugin.logger.LogInfo("列表:" + obj.name);
            }
        }
    }
}
