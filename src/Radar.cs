/*
 * Keeps a set of sprite arrows under this object in step with the player and the tracked targets
 * every frame, and draws the radar camera's picture and a skin on screen. Initialisation finds the
 * helper transform, the radar camera and the background by name, then builds one arrow and one
 * border sprite for each entry in enemyTargets. RadarTarget components later add and remove their
 * own pairs, so target, borders and enemyTargets must stay the same length and in the same order.
 * Update places and colours each arrow, moves this object onto the main target, and swaps far
 * arrows for border sprites pinned to the radar's edge. OnGUI draws the minimap and, for a circle
 * radar, the skin turned against the main target's heading.
 */
using System.Collections.Generic;
using UnityEngine;
public class Radar : MonoBehaviour {
    #region Переменные
    //--------------------------
    // Глобальные переменные
    //--------------------------
    //Обьекты для поиска.
    [Header("Цели радара")]
    public GameObject mainTarget;
    //Обьекты которые нужно найти.
    public List<GameObject> enemyTargets;
    //Вспомогательные стрелки.
    public List<GameObject> target;
    //Границы для радара.
    public List<GameObject> borders;
    /// <summary>
    /// PoliceFollowing reads these flags. Cops turns on the red and blue flashing. CopsSearch is
    /// set while flashing and is never cleared in this class, so police markers stay visible after
    /// Cops goes off. PoliceOnRadarDistance hides only the police border sprite.
    /// </summary>
    public bool Cops;
    public bool CopsSearch;
    public bool PoliceOnRadarDistance;
    //--------------------------
    // Переменные оформления.
    //--------------------------
    [Header("Оформление стрелок")]
    public GameObject arrowPrefab;
    /// <summary>
    /// Applied only to the main arrow in createMainArrow.
    /// </summary>
    public Material arrowMat;
    /// <summary>
    /// Added to the yaw of every arrow and border, so the sprite's drawn direction can be offset
    /// from the object's heading.
    /// </summary>
    public float changeArrowAxis;
    //Цвет стрелки.
    public Color mainArrowColor;
    /// <summary>
    /// Used only for targets that have no RadarTarget or are police. Otherwise enemyArrowColors is
    /// indexed by target position and needs an entry for every target present when the radar
    /// starts.
    /// </summary>
    public bool isRandomColors;
    public Color[] enemyArrowColors;
    [Range(0, 1)]
    public float ArrowsTransparency;
    //--------------------------
    // Переменные размеров.
    //--------------------------
    [Header("Размеры объектов радара")]
    public RadarType radarType;
    /// <summary>
    /// In Circle mode the radar camera renders into this texture, and OnGUI draws it with
    /// miniMapMat.
    /// </summary>
    public RenderTexture miniMapTexture;
    public Texture radarSkin;
    public bool ratateSkin;
    public Material miniMapMat;
    /// <summary>
    /// Copied to the camera's orthographic size every frame, so changing it at runtime zooms the
    /// radar.
    /// </summary>
    public float renderSize;
    /// <summary>
    /// World distance from the radar centre beyond which a target's arrow is replaced by its border
    /// sprite on the edge.
    /// </summary>
    public float radarDistance;
    //Размер стрелок.
    public float arrowsScale;
    [Range(0, 100)]
    public float radarBGSize;
    //Стрелка основного обьекта(там где он находиться).
    GameObject MainArrow;
    //Вспомогательный трансформ для формирования рамок радара.
    Transform helpTransform;
    //Позиция по оси X кадра радара.
    [Range(0, 1)]
    public float posX;
    //Позиция по оси Y кадра радара.
    [Range(0, 1)]
    public float posY;
    //Размер кадра радара.
    [Range(0, 1)]
    public float radarScale;
    //Камера радара.
    Camera radarCam;
    //Спрайт фона радара.
    GameObject radarBG;
    //Центр минимапы радара.
    Vector2 pivot;
    /// <summary>
    /// Stops only the drawing in OnGUI. Update keeps moving and colouring the arrows.
    /// </summary>
    public bool isDisableRadar;
    public enum RadarType { Circle, Rectangle }
    #endregion
    #region Стандартные методы
    void Start() {
        //Инициализируем радар.
        Initialisation();
    }
    //Получаем (обновляем) координаты обьектов.
    void Update() {
        //Если выбран тип радара "Круг" ИИ мини карта привязывается к текстуре.
        #region If-Update
        switch (radarType) {
            //Тип радара "Круг".
            case RadarType.Circle:
                //Установка текстуры минимапы.
                if (miniMapTexture) {
                    // Circle mode renders the full viewport into the texture. What appears on
                    // screen comes only from OnGUI.
                    radarCam.targetTexture = miniMapTexture;
                }
                //Задаем размер кадра радара.
                radarCam.rect = new Rect(0f, 0f, 1, 1);
                break;
            //Тип радара "Прямоугольник".
            case RadarType.Rectangle:
                //Убираем текстуру
                radarCam.targetTexture = null;
                //Задаем размер кадра радара.
                radarCam.rect = new Rect(posX, posY, radarScale * Screen.height / Screen.width, radarScale);
                //Если кадр радара выходит за пределы, то его нужно вернуть туда.
                if (posX > 1 - radarScale * Screen.height / Screen.width) {
                    // The viewport width is multiplied by height/width so the frame is square in
                    // pixels. The clamp runs after rect was set, so a corrected position takes
                    // effect on the next frame. Example: radarScale 0.25 at 1920x1080 gives a
                    // width of 0.140625 (270 px, the same as the height), so posX is capped at
                    // 0.859375.
                    posX = 1 - radarScale * Screen.height / Screen.width;
                }
                // The frame's height is radarScale itself, so posY is capped at 1 - radarScale.
                if (posY > 1 - radarScale) {
                    posY = 1 - radarScale;
                }
                //Устанавливаем размер фона радара.
                radarBG.transform.localScale = new Vector3(radarBGSize, radarBGSize, radarBG.transform.localScale.z);
                // The background size is applied only in Rectangle mode.
                break;
        }
        #endregion
        //Устанавливаем размер камеры для осмотра области под разными углами.
        radarCam.orthographicSize = renderSize;
        //Корректируем координаты и вращение харки для всех обьектов которые надо найти.
        for (int i = 0; i < enemyTargets.Count; i++) {
            //Корректируем расположение стрелки под обьектом для поиска и выравниваем его по радару (х=90).
            target[i].transform.position = new Vector3(enemyTargets[i].transform.position.x, 1, enemyTargets[i].transform.position.z);
            // Поворот стрелок на радаре для главного обьекта
            #region Rotation Arrows Radar Target's
            Quaternion QuarternTarget;
            // Non-police RadarTarget icons take the main target's heading, so they turn together
            // with the radar. Police markers, and targets without a RadarTarget, point along their
            // own heading. With no main target, every arrow uses its own heading.
            if (enemyTargets[i].GetComponent<RadarTarget>() != null && mainTarget != null) {
                if (enemyTargets[i].GetComponent<RadarTarget>().Cops) {
                    QuarternTarget = Quaternion.Euler(90, enemyTargets[i].transform.eulerAngles.y + changeArrowAxis, 0);
                } else {
                    QuarternTarget = Quaternion.Euler(90, mainTarget.transform.eulerAngles.y + changeArrowAxis, 0);
                }
            } else {
                QuarternTarget = Quaternion.Euler(90, enemyTargets[i].transform.eulerAngles.y + changeArrowAxis, 0);
            }

            //Корректируем вращение стрелки (создаем обьекту аналогичный поворот по оси У вдоль цилиндра в центре радара).
            target[i].transform.rotation = QuarternTarget;
            //Увеличиваем стрелку радара.
            target[i].transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);
            //Повторяем все действия с границами (серым рамками вокруг) к обьекту для обнаружения.
            borders[i].transform.rotation = QuarternTarget;
            borders[i].transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);
            #endregion
            // The border's current colour is the base for both sprites, so hiding and showing
            // change only the alpha.
            Color color;
            RadarTarget Cops_find = enemyTargets[i].GetComponent<RadarTarget>();
            // A target without a RadarTarget keeps the colours its pair was given in createEnemieArows.
            if (Cops_find == null) continue;
            color = borders[i].GetComponent<SpriteRenderer>().material.color;
            // A disabled RadarTarget keeps its pair but makes both fully transparent.
            if (!Cops_find.enabled) {
                color.a = 0;
                borders[i].GetComponent<SpriteRenderer>().material.color = color;
                target[i].GetComponent<SpriteRenderer>().material.color = color;
            } else {
                if (Cops_find.Cops == true) {
                    /// Ищем цели на радаре
                    PoliceFollowing(target[i], borders[i]);
                }
                // Ordinary targets get their alpha reset to ArrowsTransparency every frame, which
                // brings back arrows hidden while their component was disabled. Main-target
                // entries are left alone here.
                if (!Cops_find.Cops && !Cops_find.MainTarget) {
                    color.a = ArrowsTransparency;
                    borders[i].GetComponent<SpriteRenderer>().material.color = color;
                    target[i].GetComponent<SpriteRenderer>().material.color = color;
                }
            }
        }
        //Поворот и корректировка основной стрелки радара
        if (mainTarget) {
            // The main arrow sits at height 1 like the other arrows, and it is never swapped for a
            // border.
            MainArrow.transform.position = new Vector3(mainTarget.transform.position.x, 1, mainTarget.transform.position.z);
            MainArrow.transform.rotation = Quaternion.Euler(90, mainTarget.transform.eulerAngles.y + changeArrowAxis, 0);
            MainArrow.transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);
            // The radar root follows the main target in x and z only, keeping its own height, and
            // turns with its yaw.
            transform.position = new Vector3(mainTarget.transform.position.x, transform.position.y, mainTarget.transform.position.z);
            transform.rotation = Quaternion.Euler(0, mainTarget.transform.eulerAngles.y, 0);
        }
        // An arrow farther than radarDistance from the radar centre hands over to its border
        // sprite, which is put radarDistance along the direction from helpTransform toward the
        // arrow. Example: with radarDistance 50 and a target 80 units ahead, the border lands 50
        // units ahead. Which sprite of the pair is shown is chosen by moving one to the Radar
        // layer and the other to the Invisible layer.
        for (int j = 0; j < target.Count; j++) {
            if (Vector3.Distance(target[j].transform.position, transform.position) > radarDistance) {
                helpTransform.LookAt(target[j].transform);
                borders[j].transform.position = transform.position + radarDistance * helpTransform.forward;
                //Меняем слои на нужных обьектах
                borders[j].layer = LayerMask.NameToLayer("Radar");
                target[j].layer = LayerMask.NameToLayer("Invisible");
            } else {
                //Меняем слои на нужных обьектах
                borders[j].layer = LayerMask.NameToLayer("Invisible");
                target[j].layer = LayerMask.NameToLayer("Radar");
            }
        }
    }
    //Отрисовка кадра радара и скина.
    void OnGUI() {
        // OnGUI runs several times a frame, and only the Repaint event draws. The clamping below
        // runs on every event.
        if (!isDisableRadar) {
            //Устанавливаем фон радара.
            if (Event.current.type.Equals(EventType.Repaint)) {
                //Графическая отрисовка скин радара (решетка, головка радара).
                Graphics.DrawTexture(new Rect(Screen.width * posX, Screen.height * posY, Screen.height * radarScale, Screen.height * radarScale), miniMapTexture, miniMapMat);
                // Only circle radars get the skin, drawn over the minimap rect shifted one pixel
                // up and left.
                if (radarType == RadarType.Circle) {
                    // This rotates the GUI matrix by 360 minus the main target's yaw, so a yaw of
                    // 90 gives 270. pivot is computed once in Initialisation, so it does not
                    // follow later changes to posX, posY, radarScale or the screen size.
                    if (ratateSkin && mainTarget) {
                        //Поворачиваем скин радара.
                        GUIUtility.RotateAroundPivot(360 - mainTarget.transform.eulerAngles.y, pivot);
                    }
                    //Графическая отрисовка скин радара (решетка, головка радара).
                    Graphics.DrawTexture(new Rect(Screen.width * posX - 1, Screen.height * posY - 1, Screen.height * radarScale + 1, Screen.height * radarScale + 1), radarSkin);
                }
            }

            //Если кадр радара выходит за пределы, то его нужно вернуть туда.
            if (posX > 1 - radarScale * Screen.height / Screen.width) {
                // This repeats the clamp from Update. For a circle radar it is the only place that
                // keeps posX and posY on screen.
                posX = 1 - radarScale * Screen.height / Screen.width;
            }
            if (posY > 1 - radarScale) {
                posY = 1 - radarScale;
            }
        }
    }
    #endregion
    #region Не стандартные методы
    //Данный метод инициализирует радар под выбранный тип, цвет
    void Initialisation() {
        // Objects with exactly these names must exist and be active when Start runs, because
        // GameObject.Find skips inactive objects.
        helpTransform = GameObject.Find("helpTransform").transform;
        radarCam = GameObject.Find("RadarCamera").GetComponent<Camera>();
        radarBG = GameObject.Find("radarBG");
        //Готовим точку вращения для скина радара (не решетки).
        pivot = new Vector2(Screen.width * posX - 1 + (Screen.height * radarScale + 1) * 0.5f, Screen.height * posY - 1 + (Screen.height * radarScale + 1) * 0.5f);
        // This builds pairs only for the targets already in enemyTargets at this moment. It
        // replaces target and borders with new lists, dropping anything added to them earlier.
        createEnemieArows();
    }
    /// <summary>
    /// One timer is shared by all police markers, and each marker's call adds Time.deltaTime. With
    /// two police markers on the radar, the colour cycle therefore runs twice as fast.
    /// </summary>
    float temptime;
    void PoliceFollowing(GameObject PoliceTarget, GameObject PoliceBorders) {
        //--------------------
        //Поведение полиции |
        //--------------------
        Color color = Color.red;
        // The cycle is red while temptime is in (0,1) and blue in (1,2), then it restarts at 0.01
        // once past 2. Example: 1.5 gives blue. A value of exactly 1 or 2 keeps the default red.
        if (Cops) {
            temptime += Time.deltaTime;
            if (temptime > 0 && temptime < 1) {
                color = Color.red;
            }
            if (temptime > 1 && temptime < 2) {
                color = Color.blue;
            }
            if (temptime > 2) {
                temptime = 0.01f;
            }
            color.a = (ArrowsTransparency);
            CopsSearch = true;
        } else if (CopsSearch) {
            color.a = (ArrowsTransparency);
        } else if (!Cops && !CopsSearch) {
            color.a = (0);
        }
        PoliceTarget.GetComponent<SpriteRenderer>().material.color = color;
        // The arrow's colour is already applied here, so this hides only the border.
        if (PoliceOnRadarDistance) {
            color.a = 0;
        }
        PoliceBorders.GetComponent<SpriteRenderer>().material.color = color;
    }

    /// <summary>
    /// Each enemy target gets two sprites from arrowPrefab: one shown near the target and one shown
    /// on the radar's edge.
    /// </summary>
    void createEnemieArows() {
        target = new List<GameObject>();
        borders = new List<GameObject>();
        //------------------------------------------
        //Определение точек и их стрелок для поиска
        //------------------------------------------
        //Добавление в список и подгонка под область обьекта для поиска и границы вокруг него.
        foreach (GameObject e in enemyTargets) {
            //Определяем реальный обьект для поиска и подгоняем к нему его координаты (х=0 - потом компенсируем).
            GameObject arr_target = Instantiate(arrowPrefab, e.transform.position, Quaternion.identity) as GameObject;
            target.Add(arr_target);
            //+Делаем тоже самое с границами вокруг обьекта для поиска.
            GameObject arr_borders = Instantiate(arrowPrefab, e.transform.position, Quaternion.identity) as GameObject;
            borders.Add(arr_borders);
        }
        //------------------------------------------
        //Определяем цвета, размеры и родителей для
        //стрелок и границ вокруг них.
        //------------------------------------------
        for (int i = 0; i < enemyTargets.Count; i++) {
            //---------------------------------------------
            //Создание радара радара.
            //---------------------------------------------
            //Изменяем размер стрелки.
            target[i].transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);
            //+Изменяем размер границ вокруг стрелки.
            borders[i].transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);
            //Меняем цвета
            //+Меняем цвета границ.
            if (enemyTargets[i].GetComponent<RadarTarget>() != null && !enemyTargets[i].GetComponent<RadarTarget>().Cops) {
                // Non-police RadarTarget entries take their icon sprite and keep the prefab
                // material's colour.
                target[i].GetComponent<SpriteRenderer>().sprite = enemyTargets[i].GetComponent<RadarTarget>().TargetIcon;
                borders[i].GetComponent<SpriteRenderer>().sprite = enemyTargets[i].GetComponent<RadarTarget>().TargetIcon;
            } else if (isRandomColors) {
                //Сгенерируем какие либо цвета.
                Color[] color = new Color[] { new Color(1, 0, Random.Range(0, 255) / 255f, ArrowsTransparency), new Color(1, Random.Range(0, 255) / 255f, 0, ArrowsTransparency), new Color(0, 1, Random.Range(0, 255) / 255f, ArrowsTransparency), new Color(0, Random.Range(128, 255) / 255f, 1, ArrowsTransparency), new Color(Random.Range(0, 255) / 255f, 1, 0, ArrowsTransparency), new Color(Random.Range(128, 255) / 255f, 0, 1, ArrowsTransparency) };
                int c = Random.Range(0, color.Length);
                //Назначаем сгенерированный цвет этим обьектам.
                target[i].GetComponent<SpriteRenderer>().material.color = color[c];
                //+Меняем цвета границ.
                borders[i].GetComponent<SpriteRenderer>().material.color = color[c];
            } else {
                // The alpha is written back into the enemyArrowColors array itself, not into a
                // copy.
                enemyArrowColors[i].a = ArrowsTransparency;
                //Меняем цвета обьектам.
                target[i].GetComponent<SpriteRenderer>().material.color = enemyArrowColors[i];
                //+Меняем цвета границ.
                borders[i].GetComponent<SpriteRenderer>().material.color = enemyArrowColors[i];
            }
            //---------------------------------------
            //Указываем родителя каждой стрелочке.
            //---------------------------------------
            target[i].transform.parent = transform;
            borders[i].transform.parent = transform;
        }
    }
    //Создание для радара пинтика основного обьекта.
    public void createMainArrow() {
        // RadarTarget calls this when it becomes the main target. Update uses MainArrow whenever
        // mainTarget is set, so mainTarget needs this call first. Each call creates a new arrow,
        // and an earlier one stays in the scene but is no longer moved.
        MainArrow = Instantiate(arrowPrefab, transform.position, Quaternion.identity) as GameObject;
        MainArrow.transform.localScale = new Vector3(arrowsScale, arrowsScale, arrowsScale);
        MainArrow.layer = LayerMask.NameToLayer("Radar");
        MainArrow.name = "MainArrow";
        MainArrow.GetComponent<SpriteRenderer>().material = arrowMat;
        mainArrowColor.a = ArrowsTransparency;
        MainArrow.GetComponent<SpriteRenderer>().material.color = mainArrowColor;
        MainArrow.transform.parent = transform;
    }
    #endregion
}
