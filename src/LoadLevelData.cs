using UnityEngine;

namespace FENLETRA.BRIVATIA_Tools
{
    /// <summary>
    /// 读取关卡数据，生成砖块
    /// </summary>
    public class LoadLevelData : MonoBehaviour
    {
        public static LoadLevelData Instance = null;
        //关卡数据，空行分隔关卡，每个数字是砖块血量，0为空
        private string[] levels;
        private GameObject brickPrefab;
        private Sprite[] brickSprites;

        private void Awake () {
            Instance = this;
        }

        private void Start () {
            levels = Resources.Load<TextAsset> ("LevelData").text.Replace ("\r", "").Split ("\n\n", System.StringSplitOptions.RemoveEmptyEntries);
            brickPrefab = Resources.Load<GameObject> ("Brick");
            brickSprites = new Sprite[] {
                Resources.Load<Sprite> ("Sprites/Brick/1"),
                Resources.Load<Sprite> ("Sprites/Brick/2"),
                Resources.Load<Sprite> ("Sprites/Brick/3")
            };
        }

        /// <summary>
        /// 随机生成一关砖块
        /// </summary>
        public void RandomLevel () {
            string[] rows = levels [Random.Range (0, levels.Length)].Trim ().Split ('\n');
            for (int y = 0; y < rows.Length; y++) {
                for (int x = 0; x < rows [y].Length; x++) {
                    int hp = rows [y] [x] - '0';
                    if (hp <= 0) {
                        continue;
                    }
                    Transform brick = Instantiate (brickPrefab).transform;
                    brick.SetParent (transform);
                    brick.localScale = Vector3.one;
                    brick.localPosition = new Vector3 ((x - (rows [y].Length - 1) / 2f) * 130, 800 - y * 60, 0);
                    brick.GetComponent<Brick> ().SetInitInformation (brickSprites [hp - 1], hp);
                }
            }
        }
    }
}
