/*
 * Builds a room from a texture in which each pixel becomes a grid cell: wall (opaque black, 1),
 * floor (pure blue, 2) or empty (0). Make_Room fills the grid and creates three parent objects. It
 * then scatters props, decals, wall props and armed soldiers while the grid still holds the raw
 * 1/2 values. Last it builds walls and floors, which merge cells into rectangles and overwrite the
 * grid. Grid cell x maps to world 3x once wallsandfloors is scaled by 3, the same factor the
 * placers use.
 */
using UnityEngine;
using System.Collections.Generic;

public class Room_Pic : MonoBehaviour {



    /// <summary>
    /// Raises soldier health and moves the item index toward the stronger end of the sorted item
    /// arrays; 100 reaches the last entry.
    /// </summary>
    public int DifficultyPercentage;

    public Texture2D pic;
    /// <summary>
    /// Cell grid indexed l[x][y], one column per texture column. Make_Walls and Make_Floors rewrite
    /// it as they go, so placement must run before them.
    /// </summary>
    public List<int[]> l; 

    public GameObject wall_base;

    public Material floor;
    public Material wall_top;
    public Material wall_mat;

    /// <summary>
    /// Shared counter that gives each wall and floor object a distinct number in its name.
    /// </summary>
    private int go_count;
    public Transform room_parent;
    public Transform wallsandfloors;
    public Transform centerobjects;
    public Transform wallobjects;

    public GameObject[] wall;
    public GameObject[] center;
    public GameObject[] decals;
    public GameObject[] monster;

    public ITEM[] gun;
    public ITEM[] armor;
    public ITEM[] helmet;

    public GameObject enemy;

    /// <summary>
    /// Half-width of the square CenterClear checks. Each centre placer sets it before its scan, so
    /// CenterClear sees the value left by the last placer.
    /// </summary>
    int dw = 10;

    /// <summary>
    /// The placers read walls as 1 and floors as 2. Make_Walls then turns every wall cell into 2,
    /// and Make_Floors covers every nonzero cell, so floors are also laid beneath walls.
    /// </summary>
    public void Make_Room()
    {
        if (room_parent == null)
        {
            room_parent = GameObject.Find("Room_Parent").transform;
        }

        l = new List<int[]>();
        for (int i = 0; i < pic.width; i++)
        {
            l.Add(new int[pic.height]);
        }
        ReadImage();
        room_parent.localScale = new Vector3(1, 1, 1);
        instantiatechildren();
       PlaceStaticObjectsInCenter();
        PlaceDecalsObjectsInCenter();
        PlaceStaticObjectsAgainstWalls();
        PlaceSoldiersInCenter();
        Make_Walls();
        Make_Floors();
        // Walls and floors were positioned in grid units under a unit-scale parent. Scaling that
        // parent by 3 afterwards multiplies their positions and sizes by 3, matching the x*3 used
        // for props and soldiers.
        wallsandfloors.localScale = new Vector3(3, 3, 3);

    }

    void instantiatechildren()
    {
        wallsandfloors = new GameObject().transform; wallsandfloors.gameObject.name = "wallsandfloors"; wallsandfloors.SetParent(room_parent); wallsandfloors.localScale = new Vector3(1, 1, 1);
        centerobjects = new GameObject().transform; centerobjects.gameObject.name = "centerobjects"; centerobjects.SetParent(room_parent); centerobjects.localScale = new Vector3(1, 1, 1);
        wallobjects = new GameObject().transform; wallobjects.gameObject.name = "wallobjects"; wallobjects.SetParent(room_parent); wallobjects.localScale = new Vector3(1, 1, 1);
    }
    void Make_Floors()
    {

        for (int x = 0; x < l.Count; x++)
        {
            for (int y = 0; y < l[x].Length; y++)
            {
                if (l[x][y] != 0)
                {
                    int x_scale = 1;
                    int y_scale = 1;
                    // Grows a floor rectangle from this cell and clears its cells to 0, so those
                    // cells are skipped as later starting points.
                    Adaption(x, y, ref x_scale, ref y_scale, 2);

                    GameObject go = Instantiate(wall_base); go.transform.SetParent(wallsandfloors);
                    go.name = "Floor:" + go_count; go_count++;

                    Material floor_1 = floor;

                    Renderer rend = go.GetComponent<Renderer>();

                    rend.materials = new Material[] { floor_1, floor_1, floor_1 };

                    go.transform.localScale = new Vector3(x_scale, 0.5f, y_scale);
                    // Centred on the rectangle: a 3×2 block starting at (4, 7) sits at (5.5, 8).
                    go.transform.position = new Vector3(x + x_scale / 2f, 0, y + y_scale / 2f);
                    go.AddComponent<BoxCollider>();

                    MeshFilter mf = go.GetComponent<MeshFilter>();
                    // A copy of the shared mesh gets its own UVs, so the shared asset stays
                    // unchanged. Each UV is the vertex's x and z position in grid units divided by
                    // 8, so the texture repeats every 8 units and lines up across neighbouring
                    // rectangles.
                    Mesh m = Instantiate(mf.sharedMesh) as Mesh;
                    Vector2[] uvs = m.uv;
                    for (int i = 0; i < uvs.Length; i++)
                    {
                        uvs[i] = new Vector2((m.vertices[i].x * go.transform.localScale.x + go.transform.position.x) / 8.0f, (m.vertices[i].z * go.transform.localScale.z + go.transform.position.z) / 8.0f);
                    }
                    m.uv = uvs;
                    go.tag = "Map";


                    mf.mesh = m;
                }
            }
        }
    }
    void Make_Walls()
    {

        for (int x = 0; x < l.Count; x++)
        {
            for (int y = 0; y < l[x].Length; y++)
            {
                if (l[x][y] == 1)
                {
                    int x_scale = 1;
                    int y_scale = 1;
                    Adaption(x, y, ref x_scale, ref y_scale, 1);

                    GameObject go = Instantiate(wall_base); go.transform.SetParent(wallsandfloors);
                    go.name = "Wall:" + go_count; go_count++;


                    // Each wall gets its own material copies so tiling can follow its size: a 20×1
                    // wall gets top tiling (2, 0.1), one side (2, 1) and the other (0.1, 1).
                    Material walltop = Instantiate(wall_top) as Material;
                    walltop.mainTextureScale = new Vector2(x_scale / 10f, y_scale / 10f);

                    Material wallsideX = Instantiate(wall_mat) as Material;
                    wallsideX.mainTextureScale = new Vector2(x_scale / 10f, 1);
                    Material wallsideY = Instantiate(wall_mat) as Material;
                    wallsideY.mainTextureScale = new Vector2(y_scale / 10f, 1);
                    Renderer rend = go.GetComponent<Renderer>();
                    rend.materials = new Material[] { wallsideX, wallsideY, walltop };

                    go.transform.localScale = new Vector3(x_scale, 7f, y_scale);
                    go.transform.position = new Vector3(x + x_scale / 2f, 3.76f, y + y_scale / 2f);
                    go.AddComponent<BoxCollider>();
                    go.tag = "Map";
                }
            }
        }
    }

    void PlaceStaticObjectsAgainstWalls()
    {
        for (int x = 0; x < l.Count; x++)
        {
            for (int y = 0; y < l[0].Length; y++)
            {
                // The residue test thins candidates to a fixed lattice. 211 leaves remainder 3 mod
                // 13, so x*y must leave 2 or 5; for example, (5, 3) gives 226, remainder 5.
                if ((x * y + 211) % 13 == 5 || (x * y + 211) % 13 == 8)
                {
                    if (l[x][y] == 1 && Random.value < 0.1f)
                    {

                        // Only walls with at least one floor neighbour get an object, and the
                        // chosen side sets both offset and facing.
                        int[] options = GetWallOptions(x, y);
                        if (options.Length > 0)
                        {
                            // The Min guard keeps n in range if Random.value returns exactly 1.
                            int n = Mathf.Min((int)(Random.value * options.Length), options.Length - 1);

                            float angle=0;
                            Vector3 position = WallObjectOffset(options[n],ref angle);


                            // The prefab index depends only on the cell, so a given wall cell
                            // always gets the same prefab when picked.
                            int poi = (x * y * 19) % wall.Length;

                            GameObject go = Instantiate(wall[poi]);
                            go.transform.SetParent(wallobjects);
                            go.transform.position = new Vector3(x * 3, 0, y * 3)+position;
                            go.transform.eulerAngles = new Vector3(0, angle, 0);



                        }


                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the object 9 units from the wall cell toward the chosen floor side and turns it to
    /// face that side. Codes 1 and 2 are +x and -x (yaw 90 and 270); 3 and 4 are +z and -z (yaw 0
    /// and 180). Any other code gives no offset and leaves angle unchanged.
    /// </summary>
    Vector3 WallObjectOffset(int type, ref float angle)
    {
        if (type == 1)
        {
            angle = 90;
            return new Vector3(9, 0, 0);
        }
        if (type == 2)
        {
            angle = 270;
            return new Vector3(-9, 0, 0);
        }
        if (type == 3)
        {
            angle = 0;
            return new Vector3(0, 0, 9);
        }
        if (type == 4)
        {
            angle = 180;
            return new Vector3(0, 0, -9);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Lists the sides of wall cell (xx, yy) whose neighbour is floor, skipping sides outside the
    /// grid.
    /// </summary>
    int[] GetWallOptions(int xx,int yy)
    {
        List<int> options = new List<int>();
        if (xx + 1 < l.Count && l[xx+1][yy] == 2)
        {
            options.Add( 1);
        }
        if (xx - 1 >= 0 && l[xx-1][yy] == 2)
        {
            options.Add( 2);
        }
        if (yy + 1 < l[xx].Length && l[xx][yy+1] == 2)
        {
            options.Add(3);
        }
        if (yy - 1 >= 0 && l[xx][yy-1] == 2)
        {
            options.Add( 4);
        }



        return options.ToArray();
    }

    public void PlaceSoldiersInCenter()
    {

        // Soldiers need an 11×11 floor square. The loop bounds keep that square inside the grid.
        dw = 5;
        int soldier=1;
        for (int x = dw; x < l.Count - dw; x++)
        {
            for (int y = dw; y < l[0].Length - dw; y++)
            {
                if ((x * y + 211) % 13 == 5 || (x * y + 211) % 13 == 8)
                {
                    if (l[x][y] == 2 && Random.value < 0.03f && CenterClear(x, y))
                    {
                        int poi = (x * y * 17) % center.Length;
                        GameObject go = Instantiate(enemy);
                        go.name = "Soldier#" + soldier;
                        go.transform.position = new Vector3(x * 3, 6.5f, y * 3);
                        go.transform.eulerAngles = new Vector3(0, Random.value * 360, 0);
                        Enemy en = go.GetComponent<Enemy>();

                        // DifficultyPercentage 50 gives 100 + 50 * 10 = 600 health.
                        en.health = 100 + DifficultyPercentage * (DifficultyPercentage / 5f);

                        // With 10 guns and difficulty 50, the base index is 5. 8% of the time 0 to
                        // 2 is added, and anything past the end, such as 10 at difficulty 100, is
                        // clamped to the last gun. The gun, helmet and armor arrays must be
                        // non-empty.
                        int poi2 = Mathf.RoundToInt(gun.Length *(DifficultyPercentage/100.0f));
                        if (Random.value < 0.08f)
                        {
                            poi2 = poi2 + Mathf.RoundToInt(Random.value * 2);
                        }
                        if (poi2 > gun.Length-1)
                        {
                            poi2 = gun.Length-1;
                        }
                        en.gun = gun[poi2];
                        // Only guns with pistol_rifle set can be paired, 18% of the time, with a
                        // second copy of the same prefab.
                        if (en.gun.pistol_rifle && Random.value < 0.18f)
                        {
                            en.second_gun = gun[poi2];
                        }






                        int poi3 = Mathf.RoundToInt(helmet.Length * (DifficultyPercentage / 100.0f));
                        if (Random.value < 0.08f)
                        {
                            poi3 = poi3 + Mathf.RoundToInt(Random.value * 2);
                        }
                        if (poi3 > helmet.Length - 1)
                        {
                            poi3 = helmet.Length - 1;
                        }
                        // Helmets are given 80% of the time and armor 90%, using the same index
                        // rule as guns.
                        if (Random.value>0.2f)
                        {
                            en.helmet = helmet[poi3];
                        }

                        int poi4 = Mathf.RoundToInt(armor.Length * (DifficultyPercentage / 100.0f));
                        if (Random.value < 0.08f)
                        {
                            poi4 = poi4 + Mathf.RoundToInt(Random.value * 2) ;
                        }
                        if (poi4 > armor.Length-1)
                        {
                            poi4 = armor.Length-1;
                        }
                        if (Random.value > 0.1f)
                        {
                            en.armor = armor[poi4];

                        }
 

                        // Until this call, the enemy holds prefab references rather than
                        // instances.
                        InitializeEnemyItems(en);


                        soldier++;
                        

                    }



                }
            }
        }

    }
    /// <summary>
    /// Replaces each prefab reference on the enemy with a new instance that keeps the prefab's
    /// name, without the "(Clone)" suffix. Guns are parented to the hands, with the pose chosen by
    /// pistol_rifle. Helmet and armor are mounted through EquipHelmet and EquipArmor on the enemy
    /// object.
    /// </summary>
    void InitializeEnemyItems(Enemy en)
    {

        if (en.gun != null)
        {
             ITEM g = Instantiate(en.gun) as ITEM;
            g.gameObject.name = en.gun.gameObject.name;
            en.gun = g;
            en.gun.transform.parent=en.right_hand;
            en.gun.transform.localPosition = new Vector3(0,0,0);
            en.gun.transform.localEulerAngles = new Vector3(0,0,0);
            if (en.gun.pistol_rifle == false)
            {
                en.gun.transform.localPosition = new Vector3(-0.77f,-0.7f, -0.15f); 
                en.gun.transform.localEulerAngles = new Vector3(356.2f,12.3f,16.55f);

            }



        }
        if (en.second_gun != null)
        {
            ITEM g2 = Instantiate(en.second_gun) as ITEM;
            g2.gameObject.name = en.second_gun.gameObject.name;
            en.second_gun = g2;
            en.second_gun.transform.parent = en.left_hand;
            en.second_gun.transform.localPosition = new Vector3(0, 0, 0);
            en.second_gun.transform.localEulerAngles = new Vector3(110,0,0);
            if (en.gun.pistol_rifle == false)
            {
                en.second_gun.transform.localPosition = new Vector3(-0.77f, 0.27f, -0.15f);
                en.second_gun.transform.localEulerAngles = new Vector3(356.2f, 12.3f, 16.55f);

            }



        }

        if (en.helmet != null)
        {
            ITEM h = Instantiate(en.helmet) as ITEM;
            h.gameObject.name = en.helmet.gameObject.name;
            en.helmet = h;
            en.helmet.EquipHelmet(en.gameObject);
        }

        if (en.armor != null)
        {
            ITEM a = Instantiate(en.armor) as ITEM;
            a.gameObject.name = en.armor.gameObject.name;
            en.armor = a;
            en.armor.EquipArmor(en.gameObject);
        }



    }

    void PlaceStaticObjectsInCenter()
    {
        // Props need a 21×21 floor square around the cell, and the prefab is picked by cell
        // position.
        dw = 10;
        for (int x = dw; x < l.Count - dw; x++)
        {
            for (int y = dw; y < l[0].Length - dw; y++)
            {
                if ((x * y + 211) % 13 == 5 || (x * y + 211) % 13 == 8)
                {
                    if (l[x][y] == 2 && Random.value < 0.01f && CenterClear(x, y))
                    {

                        int poi = (x * y * 17) % center.Length;
                        GameObject go = Instantiate(center[poi]);
                        go.transform.SetParent(centerobjects);
                        go.transform.position = new Vector3(x * 3, 0, y * 3);
                        go.transform.eulerAngles = new Vector3(0, Random.value * 360, 0);

                    }



                }
            }
        }

    }

    void PlaceDecalsObjectsInCenter()
    {
        dw = 10;
        for (int x = dw; x < l.Count - dw; x++)
        {
            for (int y = dw; y < l[0].Length - dw; y++)
            {
                if ((x * y + 211) % 13 == 5 || (x * y + 211) % 13 == 8)
                {
                    if (l[x][y] == 2 && Random.value < 0.01f && CenterClear(x, y))
                    {

                        int poi = (x * y * 17) % decals.Length;
                        GameObject go = Instantiate(decals[poi]);
                        go.transform.SetParent(centerobjects);
                        go.transform.position = new Vector3(x * 3, 0, y * 3);
                        go.transform.eulerAngles = new Vector3(0, Random.value * 360, 0);

                    }



                }
            }
        }

    }




    /// <summary>
    /// True when every cell in the (2*dw+1)-wide square centred on (xx, yy) is floor. The callers'
    /// loops start and stop dw cells from each edge, which keeps every index inside the grid.
    /// </summary>
    bool CenterClear(int xx, int yy)
    {
        for (int i = -dw; i < dw + 1; i++)
        {
            for (int j = -dw; j < dw + 1; j++)
            {
                if (l[xx + i][yy + j] != 2)
                {
                    return false;
                }
            }

        }
        return true;
    }

    /// <summary>
    /// Greedy rectangle merge: widen along x while cells equal type, then grow along y while the
    /// whole width matches, stopping at the first row with a mismatch. For example, walls at x 3–5
    /// on rows 4 and 5 but not at (3, 6) give x_scale 3 and y_scale 6 − 4 = 2. Covered wall cells
    /// become 2 and floor cells 0, so no cell starts a second block.
    /// </summary>
    void Adaption(int xx, int yy, ref int x_scale, ref int y_scale,int type)
    {
        for (int i = xx; i < l.Count; i++)
        {
            if (l[i][yy] == type)
            {
                x_scale = (i - xx + 1);
            }
            else { i = l.Count; }
        }
        for (int y = yy; y < l[xx].Length; y++)
        {
            for (int i = xx; i < xx + x_scale; i++)
            {
                if (l[i][y] != type)
                {
                    y_scale = (y - yy);
                    i = 9999;
                    y = (l[xx].Length);
                }


            }
        }
        for (int i = xx; i < xx + x_scale; i++)
        {
            for (int y = yy; y < yy + y_scale; y++)
            {
                if (type == 1) { l[i][y] = 2; } else { l[i][y] = 0; }
            }
        }
    }

    public void ReadImage()
    {
       
        for (int x = 0; x < pic.width; x++)
        {
            for (int y = 0; y < pic.height; y++)
            {
                Color pixel = pic.GetPixel(x, y);
                // The three-argument Color has alpha 1, so only opaque pure black and pure blue
                // are recognised, and every other colour stays 0. GetPixel needs the texture to be
                // readable.
                if (pixel == new Color(0, 0, 0))
                {
                    l[x][y] = 1;
                }
                if (pixel == new Color(0, 0, 1))
                {
                    l[x][y] = 2;
                }






            }
        }
    }


    /// <summary>
    /// Fills gun, armor and helmet from every prefab in the matching Resources folder and sorts
    /// each weakest first, which PlaceSoldiersInCenter uses to map difficulty to an index.
    /// </summary>
    public void SortItems()
    {


        GameObject[] gguns = Resources.LoadAll<GameObject>("Items/GUNS");


        ITEM[] iguns = new ITEM[gguns.Length];
        for (int i = 0; i< gguns.Length; i++)
        {
            iguns[i] = gguns[i].GetComponent<ITEM>();
        }
        gun = iguns;

        ItemSortSub(ref gun, true);




        GameObject[] garms = Resources.LoadAll<GameObject>("Items/ARMOR");


        ITEM[] iarms = new ITEM[garms.Length];
        for (int i = 0; i < garms.Length; i++)
        {
            iarms[i] = garms[i].GetComponent<ITEM>();
        }
        armor = iarms;

        ItemSortSub(ref armor, false);



        GameObject[] ghelms= Resources.LoadAll<GameObject>("Items/HELMETS");


        ITEM[] ihelms = new ITEM[ghelms.Length];
        for (int i = 0; i < ghelms.Length; i++)
        {
            ihelms[i] = ghelms[i].GetComponent<ITEM>();
        }
        helmet = ihelms;

        ItemSortSub(ref helmet, false);



    }

    void ItemSortSub(ref ITEM[] items , bool guns)
    {


        Rater[] rates = new Rater[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            rates[i] = new Rater();
            if (guns == true)
            {
                if (gun[i].fire_type == 1)
                {
                    
                    // Rating is damage over fire rate times 10, weighted by 7 for fire_type 1.
                    // Damage 20 and fire rate 5 give 40, or 280 for fire_type 1; the cast drops
                    // any fraction.
                    rates[i].rating = (int)(items[i].damage * 7f/ items[i].fire_rate * 10.0f); 
                }
                else
                {
                    rates[i].rating = (int)(items[i].damage / items[i].fire_rate * 10.0f); 
                }



            }
            else
            {
                rates[i].rating = items[i].armor;
            }


            rates[i].slot = i;
        }

        Rater[] rates2 = new Rater[items.Length];

     
        int last =0;
        int last_spot = -1;
        // Selection pass: each step takes the smallest rating above the previous one, or an equal
        // rating further down the list, so tied items each come once.
        for (int x = 0; x < items.Length; x++)
        {
            rates2[x] = new Rater();

            
            // 9999 is the starting bound, so only ratings below it can be chosen.
            int low_num = 9999;
            int low_spot = -1;
            

            for (int i = 0; i < items.Length; i++)
            {
                
                if (rates[i].rating > last || (rates[i].rating == last && i > last_spot))
                {
                    if (rates[i].rating < low_num)
                    {
                        low_num = rates[i].rating;
                        low_spot = rates[i].slot;
                    }
                }



            }
            rates2[x].rating = low_num;
            rates2[x].slot = low_spot;
            last = low_num;
            last_spot = low_spot;
        }



        // Example: ratings {40, 10, 40} give slots 1, 0, 2, that is 10 first, then the 40 at slot
        // 0, then the 40 after it.
        ITEM[] newitems = new ITEM[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            newitems[i] = items[rates2[i].slot];
        }
        items = newitems;
    }



}

/// <summary>
/// Pairs a rating with the item's index in the unsorted array, for ItemSortSub.
/// </summary>
public class Rater 
{
    public int rating;

    public int slot;
    
    

}
