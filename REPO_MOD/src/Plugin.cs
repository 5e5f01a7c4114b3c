/*
 * Adds floating damage numbers and per-enemy health bars by hooking enemy health events through
 * Harmony. When the plugin wakes it applies every patch in the assembly. The Awake postfix on
 * EnemyHealth attaches an EnemyHealthBar to each enemy. The Hurt postfix refreshes or creates that
 * bar and spawns a WorldSpaceUIDamageText under the shared WorldSpaceUIParent. Each bar builds its
 * own world-space canvas, hides itself five seconds after the last hit, and goes away when the
 * Death postfix destroys it. Further patches make big on-screen messages count down at half speed
 * and show a one-time focus message when an extraction point first becomes active.
 */
using System.Collections.Generic;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace REPO_MOD
{
    [BepInPlugin("com.XhPlugin.Repo_Mod", "XH_REPO_DamageShow&EnemyHealthBar_Mod", "1.0.0")]
    public class Plugin:BaseUnityPlugin
    {
        /// <summary>
        /// Static so the patch classes and DamageTextManager, which have no plugin instance, can
        /// log through the plugin's BepInEx log source.
        /// </summary>
        public static ManualLogSource Logger;
        private readonly Harmony _harmony = new("com.XhPlugin.Repo_Mod");
        private void Awake()
        {
            Logger = base.Logger;

            // Applies every [HarmonyPatch] class in this assembly, so the EnemyHealth,
            // BigMessageUI and ExtractionPoint hooks only take effect after this call.
            _harmony.PatchAll();
            Logger.LogInfo("小海怪物血量MOD加载成功!Norletia DamageShow&EnemyHealthBar MOD loaded successfully!");
        }

    }
    
/// <summary>
/// Red damage number that rises from its spawn point and fades out, destroying itself after 1.5
/// seconds of Update time.
/// </summary>
public class WorldSpaceUIDamageText : WorldSpaceUIChild
{
    private TMPro.TextMeshProUGUI textComponent;
    private Vector3 baseWorldPosition; // 基础生成位置
    private float floatHeight;          // 悬浮高度
    private float timer = 1.5f;

    public void Awake()
    {
        textComponent = GetComponent<TMPro.TextMeshProUGUI>();
        if (textComponent == null)
            textComponent = gameObject.AddComponent<TMPro.TextMeshProUGUI>();
    }

    public override void Start()
    {
        base.Start();
        textComponent.color = Color.red;
        textComponent.fontSize = 40;
        textComponent.alignment = TMPro.TextAlignmentOptions.Center;
        // Start runs after DamageTextManager has set worldPosition, so the captured base is the
        // spawn point, and the rise in Update is always measured from it.
        baseWorldPosition = worldPosition; // 记录初始生成位置
    }

    public override void Update()
    {
        base.Update();
        // 悬浮高度增量
        floatHeight += Time.deltaTime * 0.8f;
        // Rises at 0.8 units per second, so over the full 1.5 second life the text climbs about
        // 1.2 units.
        worldPosition = baseWorldPosition + Vector3.up * floatHeight;
        // 生命周期管理
        timer -= Time.deltaTime;
        // Alpha stays at 1 while more than 0.5 seconds remain, then falls linearly to 0, e.g. a
        // timer of 0.25 gives 0.5.
        textComponent.alpha = Mathf.Clamp01(timer * 2); // 渐隐效果
        if (timer <= 0)
        {
            Destroy(gameObject);
        }
    }

        public void Initialize(int damage)
        {
            if (textComponent == null)
            textComponent = GetComponent<TMPro.TextMeshProUGUI>();
            textComponent.text = $"-{damage}";
        }
    }
    /// <summary>
    /// Floating name and health label that follows one enemy; the static dictionary lets
    /// CreateOrUpdate refresh an enemy's existing label instead of stacking a second one, and each
    /// label removes itself 5 seconds after its last refresh.
    /// </summary>
    public class WorldSpaceUIHealthText : WorldSpaceUIChild
    {
        private TMPro.TextMeshProUGUI textComponent;
        private EnemyHealth targetEnemy;
        private float timer = 5f;
        private static Dictionary<EnemyHealth, WorldSpaceUIHealthText> activeTexts = new();

        protected void Awake()
        {
            textComponent = GetComponent<TMPro.TextMeshProUGUI>();
            textComponent.color = Color.red;
            textComponent.fontSize = 15;
            textComponent.alignment = TMPro.TextAlignmentOptions.Center;
        }

        public override void Update()
        {
            base.Update();

            // 动态更新世界坐标
            if (targetEnemy != null)
            {
                var collider = targetEnemy.GetComponent<Collider>();
                // Places the label 3 units above the height of the collider's world bounds, e.g. a
                // 2-unit-tall collider puts it 5 units above the enemy's origin; without a
                // collider it sits 3 units up.
                float height = collider ? collider.bounds.size.y + 3f : 3f;
                worldPosition = targetEnemy.transform.position + Vector3.up * height;
            }

            // 计时器逻辑
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                Cleanup();
            }

            if (targetEnemy != null)
            {
                // Every frame this replaces the bare numbers written by Initialize and
                // RefreshTimer with the enemy name, or a fallback when it is null, above
                // current/max health.
                textComponent.text = $"{(targetEnemy.enemy.EnemyParent.enemyName ?? "未知敌人")}\r\n{targetEnemy.healthCurrent}/{targetEnemy.health}";
            }
        }

        /// <summary>
        /// If the enemy already has a label, that one is refreshed and this new object destroys
        /// itself, so a second label is never registered for the same enemy.
        /// </summary>
        public void Initialize(EnemyHealth enemy)
        {
            targetEnemy = enemy;
            textComponent.text = $"{enemy.healthCurrent}/{enemy.health}";

            // 注册到全局管理
            if (activeTexts.ContainsKey(enemy))
            {
                activeTexts[enemy].RefreshTimer();
                Destroy(gameObject);
                return;
            }
            activeTexts.Add(enemy, this);
        }

        public void RefreshTimer()
        {
            timer = 5f;
            textComponent.text = $"{targetEnemy.healthCurrent}/{targetEnemy.health}";
        }

        private void Cleanup()
        {
            // The cast to object skips Unity's overloaded null check, so an enemy that has been
            // destroyed, and so compares equal to null in Unity, still has its dictionary entry
            // removed.
            if ((object)targetEnemy != null)
            {
                activeTexts.Remove(targetEnemy);
            }
            Destroy(gameObject);
        }

        // 静态方法用于创建/更新实例
        public static void CreateOrUpdate(EnemyHealth enemy)
        {
            if (activeTexts.TryGetValue(enemy, out var existing))
            {
                existing.RefreshTimer();
            }
            else
            {
                CreateNewText(enemy);
            }
        }

        private static void CreateNewText(EnemyHealth enemy)
        {
            if (WorldSpaceUIParent.instance == null) return;

            // Creating the object with its component types runs their Awake methods at once, so
            // the text component is found and styled before Initialize writes to it.
            var go = new GameObject("HealthText",
                typeof(RectTransform),
                typeof(TMPro.TextMeshProUGUI),
                typeof(WorldSpaceUIHealthText));

            go.transform.SetParent(WorldSpaceUIParent.instance.transform);
            var text = go.GetComponent<WorldSpaceUIHealthText>();
            text.Initialize(enemy);
        }
    }
    public static class DamageTextManager
    {
        /// <summary>
        /// Spawns one damage number at a world position, parented under
        /// WorldSpaceUIParent.instance.
        /// </summary>
        public static void CreateDamageText(Vector3 position, int damage)
        {
            var go = new GameObject("DamageText",
                typeof(RectTransform),
                typeof(TMPro.TextMeshProUGUI),
                typeof(WorldSpaceUIDamageText));

            go.transform.SetParent(WorldSpaceUIParent.instance.transform);

            var text = go.GetComponent<WorldSpaceUIDamageText>();
            text.Initialize(damage);
            // Must be set before the component's Start runs, because Start copies worldPosition as
            // the base the text rises from.
            text.worldPosition = position; // 初始世界坐标
            Plugin.Logger.LogInfo($"生成伤害文本：-{damage} 位置：{position}");
        }
    }

    /// <summary>
    /// Per-enemy health bar on its own world-space canvas: a grey background stretched across it, a
    /// red foreground that fills from the left, and a current/max label. It hides 5 seconds after
    /// the last hit and ResetTimer brings it back.
    /// </summary>
    public class EnemyHealthBar : MonoBehaviour
    {
        private float _lastDamageTime;
        private bool _isActive = true;
        /// <summary>
        /// Only the default for building the canvas; the Awake patch replaces it with a
        /// height-based value after this component's Awake has already run.
        /// </summary>
        public Vector3 worldOffset = new(0, 2.5f, 0);
        /// <summary>
        /// Canvas size in canvas units; with the 0.03 scale set in InitializeCanvas, 20 by 2.5
        /// becomes 0.6 by 0.075 world units.
        /// </summary>
        public Vector2 size = new(20, 2.5f);
        public Color backgroundColor = new(0.3f,0.3f,0.3f,0.9f);
        public Color healthColor = Color.red;
        public Canvas canvas;

        private Image foreground;
        private Image background;
        private EnemyHealth enemyHealth;
        private TMPro.TextMeshProUGUI healthText;
        /// <summary>
        /// The textures and sprites made for the bar belong to no GameObject, so they are collected
        /// here and destroyed in OnDestroy.
        /// </summary>
        private readonly List<Object> barAssets = new();
        void Awake()
        {
            enemyHealth = GetComponent<EnemyHealth>(); // 获取关联的EnemyHealth组件
            InitializeCanvas();
            UpdateHealthDisplay();
            ResetTimer(); // 初始化计时器
            Debug.Log("血条初始化完成，敌人：" + enemyHealth.name);
        }
        /// <summary>
        /// Called on each hit: a visible bar just restarts its 5 second window, while a hidden one
        /// is switched back on and redrawn.
        /// </summary>
        public void ResetTimer()
        {
            _lastDamageTime = Time.time;
            if (!_isActive) ReactivateHealthBar(); // 受击时恢复显示
        }

        private void ReactivateHealthBar()
        {
            _isActive = true;
            canvas.gameObject.SetActive(true);
            UpdateHealthDisplay();
            UpdateCanvasVisibility();
        }
        private void HideHealthBar()
        {
            _isActive = false;
            canvas.gameObject.SetActive(false);
        }

        void InitializeCanvas()
        {
            // 创建World Space画布
            GameObject canvasGO = new("HealthCanvas");
            canvas = canvasGO.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.WorldSpace;
            canvas.transform.SetParent(this.transform);
            canvas.transform.localPosition = worldOffset; // 在敌人头顶2.5米
            
            RectTransform rect = canvas.GetComponent<RectTransform>();
            rect.sizeDelta = size;
            rect.localScale = new(0.03f, 0.03f, 0.03f); // 根据需求调整比例

            // 添加必要组件
            canvasGO.AddComponent<GraphicRaycaster>();

            // 创建血条背景和填充
            background = CreateBarElement(canvas.transform, backgroundColor, "Background");
            foreground = CreateBarElement(canvas.transform, healthColor, "Foreground");
            // A horizontal fill from the left origin makes fillAmount shorten the bar from the
            // right as health drops.
            foreground.type = Image.Type.Filled;
            foreground.fillMethod = Image.FillMethod.Horizontal;
            foreground.fillOrigin = (int)Image.OriginHorizontal.Left;
            // 添加朝向控制
            Billboard billboard = canvasGO.AddComponent<Billboard>();
            // Billboard repositions the canvas every LateUpdate from the parent's position plus
            // this offset, overriding localPosition. worldOffset is copied once here, so a later
            // change to the field must be handed to the billboard too.
            billboard.offset = worldOffset;
            CreateHealthText(canvas.transform);
        }
        private void CreateHealthText(Transform parent)
        {
            GameObject textGO = new("HealthText");
            textGO.transform.SetParent(parent, false);

            healthText = textGO.AddComponent<TMPro.TextMeshProUGUI>();
            healthText.alignment = TMPro.TextAlignmentOptions.Center;
            healthText.fontSize = 10f;
            healthText.color = Color.white;
            healthText.margin = new Vector4(0,0,0,10);

            RectTransform rect = healthText.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0.5f, 1);
            rect.anchorMax = new Vector2(0.5f, 1);
            rect.pivot = new Vector2(0.5f, 0.5f);
            // Anchored to the top centre of the canvas and lifted 5 units, so the label sits just
            // above the bar.
            rect.anchoredPosition = new Vector2(0,5f);
        }

        private void UpdateHealthText()
        {
            if (healthText != null && enemyHealth != null)
            {
                // The float cast below avoids integer division; below 30% of max health the text
                // turns yellow, e.g. 29/100 is yellow and 30/100 stays white.
                healthText.text = $"{enemyHealth.healthCurrent}/{enemyHealth.health}";

                // 低血量时文字变黄
                if ((float)enemyHealth.healthCurrent / enemyHealth.health < 0.3f)
                {
                    healthText.color = Color.yellow;
                } 
                else 
                {
                    healthText.color = Color.white;
                }
            }
        }
        /// <summary>
        /// Each element gets its own 1×1 white texture and sprite, so the Image colour alone sets
        /// the shade and the filled foreground has a sprite to fill; the anchors and zero offsets
        /// stretch it over the whole canvas.
        /// </summary>
        Image CreateBarElement(Transform parent, Color color, string name) {
            GameObject element = new(name);
            element.transform.SetParent(parent, false);
            
            Texture2D texture = new(1, 1);
            texture.SetPixel(0, 0, Color.white);
            texture.Apply();
            
            Image img = element.AddComponent<Image>();
            img.sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero);
            barAssets.Add(texture);
            barAssets.Add(img.sprite);
            img.color = color;
            
            RectTransform rect = element.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            
            return img;
        }

        void Update()
        {
            if (!_isActive) return;

            // 检查是否超过5秒未受击
            if (Time.time - _lastDamageTime > 5f)
            {
                // More than 5 seconds since the last ResetTimer hides the canvas, and Update then
                // does nothing until the bar is reactivated.
                HideHealthBar();
                return;
            }

            Debug.DrawLine(transform.position, transform.position + worldOffset, Color.green);
            
            // Visibility sets both colours from distance first; the health display may then
            // replace the foreground's green and blue for the low-health blink while keeping that
            // alpha.
            UpdateCanvasVisibility();
            UpdateHealthDisplay();
        }

        void UpdateCanvasVisibility() {
            float distance = Vector3.Distance(Camera.main.transform.position, transform.position);
            // Opacity falls linearly with camera distance, from 1 at the enemy to 0 at 50 units or
            // more, e.g. 20 units gives 0.6; the background gets 80% of it.
            float alpha = Mathf.Clamp01(1 - (distance / 50));
            
            // 淡出效果
            foreground.color = new(healthColor.r, healthColor.g, healthColor.b, alpha);
            background.color = new(backgroundColor.r, backgroundColor.g, backgroundColor.b, alpha * 0.8f);
        }

        public void UpdateHealthDisplay()
        {
            if (enemyHealth == null) return;

            float targetFill = Mathf.Clamp01((float)enemyHealth.healthCurrent / enemyHealth.health);
            // Eases toward the health ratio instead of jumping, closing deltaTime × 10 of the gap
            // each frame, about one sixth at 60 frames per second.
            foreground.fillAmount = Mathf.Lerp(foreground.fillAmount, targetFill, Time.deltaTime * 10f);
            
            // 血低时闪烁效果
            if (targetFill < 0.3f)
            {
                // PingPong of twice the time over length 1 runs 0 to 1 and back once a second, so
                // below 30% health the bar pulses between red and white.
                float blink = Mathf.PingPong(Time.time * 2f, 1f);
                foreground.color = new Color(1, blink, blink, foreground.color.a);
            }
            UpdateHealthText();
        }

        /// <summary>
        /// Destroying only this component leaves the canvas child behind, so it is destroyed here
        /// along with the assets in barAssets.
        /// </summary>
        void OnDestroy()
        {
            if (canvas != null) {
                Debug.Log("销毁血条：" + enemyHealth.name);
                Destroy(canvas.gameObject);
            }
            barAssets.ForEach(Destroy);
        }

        /// <summary>
        /// Gives the canvas the camera's pitch and yaw with zero roll, so the bar stays level and
        /// faces the same way as the view.
        /// </summary>
        public class Billboard : MonoBehaviour
        {
            public Vector3 offset;
            private Camera mainCamera;

            /// <summary>
            /// The camera is looked up once; if Camera.main is null at Start, this billboard never
            /// turns or moves.
            /// </summary>
            void Start() => mainCamera = Camera.main;

            void LateUpdate()
            {
                if (mainCamera != null)
                {
                    transform.rotation = Quaternion.Euler(
                        mainCamera.transform.eulerAngles.x,
                        mainCamera.transform.eulerAngles.y,
                        0
                    );
                    transform.position = transform.parent.position + offset;
                }
            }
        }
    }
[HarmonyPatch]
public static class Patch
{
    [HarmonyPatch(typeof(EnemyHealth), "Hurt")]
    [HarmonyPostfix]
    private static void OnHurt(EnemyHealth __instance, int _damage)
    {
        // Zero or negative damage and a missing instance skip both the bar and the floating
        // number.
        if (_damage <= 0 || __instance == null) return;
        
        // Exceptions are logged here instead of escaping the postfix into the game's Hurt call.
        try 
        {
            // 血条逻辑
            EnemyHealthBar healthBar = __instance.GetComponent<EnemyHealthBar>();
            if (healthBar == null)
            {
                // A newly added bar runs Awake, which already starts its timer, so only an
                // existing bar needs ResetTimer.
                healthBar = __instance.gameObject.AddComponent<EnemyHealthBar>();
            }
            else
            {
                healthBar.ResetTimer();
            }
            healthBar.UpdateHealthDisplay();

            // 浮动伤害文本
            Vector3 damagePos = __instance.transform.position 
                + Vector3.up * 1.5f 
                + UnityEngine.Random.insideUnitSphere * 0.3f;

            // The number spawns 1.5 units above the enemy's origin, moved randomly within a
            // 0.3-unit sphere so hits in quick succession do not overlap.
            DamageTextManager.CreateDamageText(damagePos, _damage);
        }
        catch (System.Exception e) 
        {
            Plugin.Logger.LogError($"处理伤害时出错: {e}");
        }
    }

    // 死亡时销毁血条
    [HarmonyPostfix]
    [HarmonyPatch(typeof(EnemyHealth), "Death")]
    private static void OnDeath(EnemyHealth __instance)
    {
        var healthBar = __instance.GetComponent<EnemyHealthBar>();
        // Removes only the bar component; its OnDestroy removes the canvas as well.
        if (healthBar != null) Object.Destroy(healthBar);
    }

    [HarmonyPostfix]
    [HarmonyPatch(typeof(EnemyHealth), "Awake")]
    private static void OnAwake(EnemyHealth __instance)
    {
        try
        {
            if (__instance.GetComponent<EnemyHealthBar>() == null)
            {
                // The new bar's Awake runs inside AddComponent and has already placed the canvas
                // at the default 2.5 offset, so the height-based offset below reaches the canvas
                // only through its billboard.
                var bar = __instance.gameObject.AddComponent<EnemyHealthBar>();
                
                // 根据敌人高度计算偏移
                bar.worldOffset = new Vector3(0, GetEnemyHeight(__instance), 0);
                bar.canvas.GetComponent<EnemyHealthBar.Billboard>().offset = bar.worldOffset;
                Plugin.Logger.LogInfo("初始化血条：" + __instance.name);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError($"血条初始化失败：{e}");
        }
    }

    private static float GetEnemyHeight(EnemyHealth enemy)
    {
        var collider = enemy.GetComponent<Collider>();
        // Collider bounds are in world space, so the bar sits 0.5 units above the collider's
        // height, e.g. height 2 gives 2.5; without a collider the default 2.5 is used.
        return collider != null ? collider.bounds.size.y + 0.5f : 2.5f;
    }



/// <summary>
/// While the message timer is positive, this counts it down at half speed and skips the game's own
/// Update, so a 2 second message stays up for 4 seconds; the original Update runs again only when
/// the timer reaches zero or below.
/// </summary>
[HarmonyPatch(typeof(BigMessageUI))]
internal class BigMessageUIPatch
{
    [HarmonyPatch("Update")]
    [HarmonyPrefix]
    static bool UpdatePrefix(BigMessageUI __instance, ref float ___bigMessageTimer)
    {
        if (___bigMessageTimer > 0)
        {
            ___bigMessageTimer -= Time.deltaTime * 0.5f;
            return false;
        }
        return true;
    }
}
}
    /// <summary>
    /// Shows a focus message the first time any extraction point enters its active state.
    /// </summary>
    [HarmonyPatch(typeof(ExtractionPoint))]
    public static class ExtractionPoint_Patches
    {
        /// <summary>
        /// Static, so the message appears once per game process, not once per level or per
        /// extraction point.
        /// </summary>
        static bool once = false;

        /// <summary>
        /// The prefix returns void, so StateActive itself always runs afterwards.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch("StateActive")]
        static void Prefix_MissionText()
        {
            if (!once)
            {
                once = true;
                SemiFunc.UIFocusText("欢迎使用由CO2赞助的怪物血量MOD by小海", Color.white, AssetManager.instance.colorYellow, 5);
            }
        }
    }
}
