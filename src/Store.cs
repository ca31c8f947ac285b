using System.Collections.Generic;
using UnityEngine;

public class Store : MonoBehaviour
{
    public GameObject icon; // Have to double with this object in shop obj
    public int size_x = 3;
    public int size_y = 4;
    public List<button_slot> slots;

    public GameObject Panel;
    public GameObject slott;

    Vector3 menu_position;
    Vector3 gear_position;
    bool open; // this store opened the panel

    //for_start_up_only
    public ITEM[] items;

    void Start()
    {
        // These are the menu and gear positions from before any store move, which RestoreInventory
        // returns to.
        menu_position = G.center.MENU.transform.localPosition;
        gear_position = G.center.GearParent.transform.localPosition;
        InitiateValues();
    }

    void Update()
    {
        // Clicking the icon while the store is open closes it. Clicking while it is shut opens it.
        if (IconControl()) // Store starts opened -------------
        {
            if (Panel.activeSelf) // Are we pressing already open store
            {
                G.center.MENU.SetActive(false);
                RestoreInventory();
            }
            else
                RearrangeInventoryForStore(); // Open Store---- Proceed to store....
        }

        // Close the menu when the player walks away from the open store
        if ((transform.position - G.pl.transform.position).magnitude > 35
            && open)
            G.center.MENU.SetActive(false);

        // Open and walk away-??? 
        if (!G.center.MENU.activeSelf) 
            RestoreInventory();
    }

     
    // Set up store space
    void InitiateValues()
    {
        // Setup runs only when no Panel was assigned, so a store with a preset Panel neither
        // builds slots nor stocks items.
        if (Panel == null) // Simple
        {
            Panel = G.center.STOREPANEL;
            // If you resize and adjust any values in here it will fuck up in the editor(different prefabs) so it is better to make one project than four(or five)
            slott = Panel.transform.GetChild(0).gameObject; //------------------------ There needs to be a child (minimum 1) so just in here (it will stay null) --------
            slott.SetActive(false);
            Resize_Store();
            //Initiate_Items
            for (int i = 0; i < items.Length; i++) // Copy from list and then destory original
            {
                // Copies are stored in slots and keep the source name, without any "(Clone)"
                // suffix.
                GameObject obj = Instantiate(items[i].gameObject); // Copy from list and then destory original
                obj.name = items[i].gameObject.name; // Copy from list and then destory original
                store(obj, items[i].type);
            }
        }
    }


    /// <summary>
    /// Puts the item in the first empty slot and returns false if every slot is full. Setting i to
    /// Count ends the loop.
    /// </summary>
    public bool store(GameObject item, int type) // Same script as storing gear etc(Almost)
    {
        bool success = false;
        for (int i = 0; i < slots.Count; i++) // Find space in store space
        {
            if (slots[i].item_obj == null)
            {
                slots[i].item_obj = item;
                slots[i].name = item.name;
                item.transform.SetParent(slots[i].transform);
                // Index 2 places the item after the slot's first two children in draw order.
                item.transform.SetSiblingIndex(2);
                item.transform.localScale = new Vector3(1, 1, 1);
                slots[i].type = type;
                i = slots.Count;
                success = true;
            }

        }
        return success;
    }

    // Simple animation activation and controls
    bool IconControl()
    {
        icon.transform.localRotation = Quaternion.identity;
        icon.transform.rotation = Quaternion.LookRotation((transform.position - G.cam.transform.position).normalized);
        icon.transform.localPosition = Vector3.zero;
        // The icon faces away from the camera and is pulled 15 units toward it, so it stays in
        // front of the model.
        icon.transform.position = transform.position + icon.transform.forward * -15;

        // Handling touch controls(As touch control is left click and release)
        bool touch = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Vector2 vec = Input.touches[i].position;
            // A touch counts only on its first frame and only within 35 pixels of the store's
            // screen point.
            if (Input.touches[i].phase == TouchPhase.Began)
                if (Mathf.Abs((vec-(Vector2)G.cam.WorldToScreenPoint(transform.position)).magnitude) < 35)
                    touch = true;
        }
            

        if (Input.GetMouseButtonDown(0) || touch) // It may not make sense but this basically takes a click just on the model(icon) so as to restrict clicking places and opening store
            if ((G.pl.transform.position - transform.position).magnitude < 30)
                if (Mathf.Abs(((Vector2)(Input.mousePosition - G.cam.WorldToScreenPoint(transform.position))).magnitude) < 35 || touch)
                    return true;

        return false;
    }

    // Used when a button is clicked and opens store
    void RearrangeInventoryForStore()
    {
        print("openStore");
        G.center.MENU.SetActive(true);
        for (int i = 0; i < G.center.storedeactivates.Length; i++) ///render off as they are covered but could stretch the view
            G.center.storedeactivates[i].SetActive(false);
        G.mapscript.gameObject.SetActive(false); // Render
        // Shifts the menu left so the store panel has room beside it.
        G.center.MENU.GetComponent<RectTransform>().localPosition = new Vector3(-220, 0, 35);
        Panel.SetActive(true);
        open = true;

    }

    // Reverts menu when store is closed
    void RestoreInventory()
    {
        for (int i = 0; i < G.center.storedeactivates.Length; i++)
            G.center.storedeactivates[i].SetActive(true);
        G.center.MENU.transform.localPosition = menu_position;
        G.center.GearParent.transform.localPosition = gear_position;
        if (open)
            G.mapscript.gameObject.SetActive(true);
        open = false;
        Panel.SetActive(false);
    }

    public void Resize_Store() // Shrink(or stretch(if hell float apocalypse exists)) Inventory size
    {
        // This loop starts at 1 so the child 0 template survives.
        if (Panel.transform.childCount > 1) // Destroying any leftovers
        {
            int length = Panel.transform.childCount;
            for (int i = 1; i < length; i++)
                Destroy(Panel.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < slots.Count; i++)
            Destroy(slots[i].gameObject);
        slots.Clear();



        for (int y = 0; y < size_y; y++)
            for (int x = 0; x < size_x; x++)
            {

                GameObject obj = Instantiate(slott);
                obj.transform.SetParent(Panel.transform);
                obj.transform.localScale = new Vector3(1, 1, 1);
                obj.SetActive(true);
                obj.transform.localRotation = Quaternion.identity;
                button_slot but = obj.GetComponent<button_slot>();
                slots.Add(but);

                // Automatically puts everything in proper place depending on how big it is and how many spaces you want it for convenience
                RectTransform rect = slots[slots.Count - 1].gameObject.GetComponent<RectTransform>(); //----------------- Slot size is 70 70  -------------- 

                // Slots are 70 wide and centred on x. With size_x 3, x goes -35, 35, 105. Rows are
                // 42 apart, so with size_y 4, y goes 63, 21, -21, -63.
                rect.localPosition = new Vector3((x * 70 - (size_x * 35)) + 35, (((size_y - 1) * 21) - (y * 42)), 0);
                rect.localRotation = Quaternion.identity;



            }
    }
}
