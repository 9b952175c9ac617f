/*
 * Builds and drives the in-game map view over the current grid, one layer at a time. StartMap must
 * run first: it caches the grid, the scene's MapFloor and MapStairs objects and the helper UI,
 * creates one indicator image per grid layer, registers button prompts and shows the player's
 * layer. LayerUp and LayerDown hide the shown layer, move gridlayerIndex within its range and show
 * the new one, while Update tints the matching indicator red each frame. ExitMap removes the
 * prompts, restores the shown layer and destroys the indicators.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapCamera : MonoBehaviour {

    private Camera myCam;
    /// <summary>
    /// Index of the layer on display. StartMap sets it from the player's node, and LayerUp and
    /// LayerDown keep it between 0 and gridDimensions.y - 1.
    /// </summary>
    public int gridlayerIndex = 0;

    private GridMap grid;
    public GridInfo gridInfo;
    private Transform gridTr;
    /// <summary>
    /// In both boundaries, the x component holds the coordinate of corner node Node_0_0 and the y
    /// component holds that of the far corner node, both from layer 0.
    /// </summary>
    public Vector2 boundaryX;
    public Vector2 boundaryZ;
    /// <summary>
    /// One indicator per grid layer, and the array index is the layer index.
    /// </summary>
    public GameObject[] mapLayers;
    public MapFloor[] floors;
    public MapStairs[] stairs;
    private GameObject buttonDown, buttonUp;
    
    private Transform layerMark;
    private Transform canvasTr;

	private Image helperImage0;
	private Image helperImage1;
	private Image helperImage2;
	private Image helperImage3;
    private Image helpersBackground;
	private Text helperText0;
	private Text helperText1;
	private Text helperText2;
    private Text helperText3;

	public void StartMap() {

		grid = GameInfo.current.currentGrid;
        gridInfo = grid.info;
		gridTr = grid.transform;

		myCam = this.GetComponent <Camera>();

		gridlayerIndex = GameInfo.current.node.positionIndex.y;
		// FindObjectsOfType only collects active objects present at this call, so floors or stairs
		// spawned later are not shown or restored by this map.
		floors = FindObjectsOfType<MapFloor>();
		stairs = FindObjectsOfType<MapStairs>();

		Transform nodeMin = grid.transform.Find("GridLayer0").Find("Node_0_0");
		// Nodes are named Node_{x}_{z}. For gridDimensions x 5 and z 4, the far corner is
		// Node_4_3.
		Transform nodeMax = grid.transform.Find("GridLayer0").Find("Node_" + (gridInfo.gridDimensions.x - 1).ToString() + "_" + (gridInfo.gridDimensions.z - 1));
		canvasTr = transform.Find("Canvas");

		boundaryX = new Vector2 (nodeMin.position.x, nodeMax.position.x);
		boundaryZ = new Vector2 (nodeMin.position.z, nodeMax.position.z);
		#region GENERATE MAP LAYERS

		mapLayers = new GameObject[gridInfo.gridDimensions.y];
        for (int i = 0; i < mapLayers.Length; i++) {

			mapLayers [i] = (GameObject)Instantiate (Resources.Load ("Interface/Map/LayerImage"));
			mapLayers[i].transform.SetParent(canvasTr.Find("Layers"));
			mapLayers [i].transform.localEulerAngles = Vector3.zero;
			mapLayers [i].transform.localScale = Vector3.one;
			// Indicators stack upward 50 units apart from y 200, so layer 0 sits at 200 and layer
			// 2 at 300.
			mapLayers [i].transform.localPosition = new Vector3 (-120, (i * 50) + 200, 0);
		}
        #endregion

		// Prompts under these names are removed before the helpers are set up again below.
		InputController.current.RemoveButtonImage("HelperMapButton0");
		InputController.current.RemoveButtonImage("HelperMapButton1");
		InputController.current.RemoveButtonImage("HelperMapButton2");
		InputController.current.RemoveButtonImage("HelperMapButton3");

		#region HELPERS
			helperText0 = canvasTr.transform.Find("Helpers").Find("Image (0)").Find("Text").GetComponent<Text>();
			helperImage0 = canvasTr.transform.Find("Helpers").Find("Image (0)").GetComponent<Image>();
			helperText1 = canvasTr.transform.Find("Helpers").Find("Image (1)").Find("Text").GetComponent<Text>();
			helperImage1 = canvasTr.transform.Find("Helpers").Find("Image (1)").GetComponent<Image>();
			helperText2 = canvasTr.transform.Find("Helpers").Find("Image (2)").Find("Text").GetComponent<Text>();
			helperImage2 = canvasTr.transform.Find("Helpers").Find("Image (2)").GetComponent<Image>();
			helperText3 = canvasTr.transform.Find("Helpers").Find("Image (3)").Find("Text").GetComponent<Text>();
			helperImage3 = canvasTr.transform.Find("Helpers").Find("Image (3)").GetComponent<Image>();

		// All four helper images start fully transparent (alpha 0). Only the branches below
		// register prompts on them.
		helperImage0.color = new Color(0,0,0,0);
		helperImage1.color = new Color(0,0,0,0);
		helperImage2.color = new Color(0,0,0,0);
		helperImage3.color = new Color(0,0,0,0);
        helpersBackground = canvasTr.transform.Find("Helpers").Find("BackgroundHelpers").GetComponent<Image>();
        #endregion

		// Scene names containing "Shinn" get a single close prompt, with the helper background
		// hidden, bold white text and the prompt scaled to 0.7.
		if (SceneController.scene.activeScene.sceneName.Contains ("Shinn")) {

            helpersBackground.color = new Color(0,0,0,0);
            InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldSkill, false, true);	
			helperText0.text = LocalizedText.LocalizeCode("MAP_CLOSE");
			helperText0.fontStyle = FontStyle.Bold;
			helperText0.color = Color.white;
			// Child 1 of each helper image is reset to zero local rotation and position so the
			// prompt sits centred on its helper.
			helperImage0.transform.GetChild(1).localEulerAngles = Vector3.zero;
			helperImage0.transform.GetChild(1).localPosition = Vector3.zero;
			helperImage0.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);

		} else {
			
			// All other scenes get an opaque white background and four prompts: close, centre,
			// layer down and layer up. Each is bound to its own input button type.
			this.helpersBackground.color = new Color(1,1,1,1);

			InputController.current.SetPopupButtonImage("HelperMapButton0", helperImage0.gameObject, InputController.InputButtonType.WorldSkill, false, true);	
			helperText0.text = LocalizedText.LocalizeCode("MAP_CLOSE");
			helperText0.fontStyle = FontStyle.Normal;
			helperImage0.transform.GetChild(1).localEulerAngles = Vector3.zero;
			helperImage0.transform.GetChild(1).localPosition = Vector3.zero;

			InputController.current.SetPopupButtonImage("HelperMapButton1", helperImage1.gameObject, InputController.InputButtonType.WorldAction, false, true);
			helperText1.text = LocalizedText.LocalizeCode("MAP_CENT");
			helperImage1.transform.GetChild(1).localEulerAngles = Vector3.zero;
			helperImage1.transform.GetChild(1).localPosition = Vector3.zero;

			InputController.current.SetPopupButtonImage("HelperMapButton2", helperImage2.gameObject, InputController.InputButtonType.WorldMap, false, true);
			helperText2.text = LocalizedText.LocalizeCode("MAP_DOWNLAYER");
			helperImage2.transform.GetChild(1).localEulerAngles = Vector3.zero;
			helperImage2.transform.GetChild(1).localPosition = Vector3.zero;
			int temp = this.mapLayers.Length;
			InputController.current.SetPopupButtonImage("HelperMapButton3", helperImage3.gameObject, InputController.InputButtonType.WorlGameMenu, false, true);
			helperText3.text = LocalizedText.LocalizeCode("MAP_UPLAYER");
			helperImage3.transform.GetChild(1).localEulerAngles = Vector3.zero;
			helperImage3.transform.GetChild(1).localPosition = Vector3.zero;
		}

		// The map opens on the player's current layer.
		ShowMap(gridlayerIndex);
	}

	/// <summary>
	/// Removes the same four prompt names as StartMap. gridlayerIndex keeps its value, and StartMap
	/// resets it on the next open.
	/// </summary>
	public void ExitMap() {

		InputController.current.RemoveButtonImage("HelperMapButton0");
		InputController.current.RemoveButtonImage("HelperMapButton1");
		InputController.current.RemoveButtonImage("HelperMapButton2");
		InputController.current.RemoveButtonImage("HelperMapButton3");

		// The shown layer is restored before its indicators are destroyed. Restoring only needs
		// the grid and the cached floors and stairs, not the indicators.
		HideMap(gridlayerIndex);

		for(int i=0; i < this.mapLayers.Length; i++) {
			Destroy(this.mapLayers[i]);
		}
	}

	void Update() {
		// Runs every frame, so the red indicator always follows gridlayerIndex after any LayerUp
		// or LayerDown.
		for (int i=0; i < mapLayers.Length; i++) {
			if (i != gridlayerIndex) {
				this.mapLayers [i].GetComponent<Image> ().color = Color.white;
			} else {
				this.mapLayers [i].GetComponent<Image> ().color = Color.red;
			}
		}
	}

    /// <summary>
    /// Increases the Map layer currently visible.
    /// </summary>
    public void LayerUp() {

        // With 3 layers, index 1 moves to 2, and at index 2 nothing happens. The old layer is
        // hidden before the index changes so that its nodes get restored.
        if (gridlayerIndex < gridInfo.gridDimensions.y - 1) {
            HideMap(gridlayerIndex);
            gridlayerIndex++;
            ShowMap(gridlayerIndex);

        }
    }
    
    /// <summary>
    /// Decreases the Map layer currently visible.
    /// </summary>
    public void LayerDown() {

        // Stops at layer 0. As in LayerUp, the current layer is hidden before the index moves.
        if (gridlayerIndex > 0) {
            HideMap(gridlayerIndex);
            gridlayerIndex--;
            ShowMap(gridlayerIndex);

        }
    }
	
    /// <summary>
    /// Shows the visible map.
    /// </summary>
    /// <param name="gridlayer">Gridlayer.</param>
    private void ShowMap(int gridlayer) {
        
        // check if it's Shinn's levels
		if (SceneController.scene.activeScene.sceneName.Contains ("Shinn")) {
                // Shinn scenes show a separate Shinn_Map object instead of per-node display. They
                // also clear the prompts and texts 1 to 3 and keep only the close text.
                InputController.current.RemoveAllButtonImagesContaining("HelperMapButton");

            canvasTr.Find("Shinn_Map").gameObject.SetActive (true);

            helperText1.text = string.Empty;
            helperText2.text = string.Empty;
            helperText3.text = string.Empty;
        } else { 
			canvasTr.Find("Shinn_Map").gameObject.SetActive (false);
			Text temp = canvasTr.Find("Layers").Find("ZoneName").GetComponent<Text> ();
			// The zone title comes from the first substring that matches, so order matters.
			// "JardinDelDescenso_Tuberias" is tested before "JardinDelDescenso", since the longer
			// name also contains the shorter one. With no match, the title is empty.
			string SSN = GameInfo.current.dungeonSceneName;
			string result = string.Empty;
			if (SSN.Contains ("Shinn_570")) {
				result = LocalizedText.LocalizeCode ("SCE_570");
			} else if (SSN.Contains ("Shinn_566")) {
				result = LocalizedText.LocalizeCode ("SCE_566");
			} else if (SSN.Contains ("Shinn_567")) {
				result = LocalizedText.LocalizeCode ("SCE_567");
			} else if (SSN.Contains ("Shinn_568")) {
				result = LocalizedText.LocalizeCode ("SCE_568");
			} else if (SSN.Contains ("CostaPenumbra")) {
				result = LocalizedText.LocalizeCode ("SCE_COST");
			} else if (SSN.Contains ("EntradaRuinosa")) {
				result = LocalizedText.LocalizeCode ("SCE_RUI");
			} else if (SSN.Contains ("JardinDelDescenso_Tuberias")) {
				result = LocalizedText.LocalizeCode ("SCE_TUB");
			} else if (SSN.Contains ("JardinDelDescenso")) {
				result = LocalizedText.LocalizeCode ("SCE_JAR");
			} else if (SSN.Contains ("GaleriasDelReto")) {
				result = LocalizedText.LocalizeCode ("SCE_GAL");
			} else if (SSN.Contains ("Laboratorio")) {
				result = LocalizedText.LocalizeCode ("SCE_LAB");
			} else if (SSN.Contains ("Descanso")) {
				result = LocalizedText.LocalizeCode ("SCE_DES");
			} else if (SSN.Contains ("Defensa")) {
				result = LocalizedText.LocalizeCode ("SCE_ULT");
			} else if (SSN.Contains ("Trono")) {
				result = LocalizedText.LocalizeCode ("SCE_TRO");
			} else if (SSN.Contains ("Ranura")) {
				result = LocalizedText.LocalizeCode ("SCE_RAN");
			}
			temp.text = result;
			// For example, layer 2 is found under the name "GridLayer2".
			Transform activeGridlayer = gridTr.Find ("GridLayer" + gridlayer);

        
			IntVector3 gridDims = this.gridInfo.gridDimensions;
			for (int i = 0; i < gridDims.x; i++) {
				for (int j = 0; j < gridDims.z; j++) {
					// Every node from Node_0_0 to Node_(x-1)_(z-1) must exist under the layer. If
					// one does not, Find returns null and the GetComponent call throws.
					WorldNode tempNode = activeGridlayer.Find ("Node_" + i.ToString () + "_" + j.ToString ()).GetComponent<WorldNode> ();
					// Each node is drawn according to its own showOnMap flag.
					tempNode.ShowOnMap (tempNode.showOnMap);
				}
			}

			for (int i = 0; i < floors.Length; i++) {
				if (floors [i].myGridLayer == gridlayer) {
					// A floor on this layer is shown if it has no linked node, or if its linked
					// node is marked showOnMap. A floor whose linked node is hidden is left
					// untouched.
					if ((floors [i].linkedNode != null) && floors [i].linkedNode.showOnMap) {
						floors [i].ShowOnMap (true);
					} else if (floors [i].linkedNode == null) {
						floors [i].ShowOnMap (true);
					}
				}
			}

			for (int i = 0; i < stairs.Length; i++) {
				// A stair is shown when either end lies on this layer and that end's linked node
				// is marked showOnMap. A stair with floorUp 1 and floorDown 0 can therefore appear
				// on both layers.
				if (stairs [i].floorUp == gridlayer && stairs [i].linkedNodeUp != null && stairs [i].linkedNodeUp.showOnMap) {
					stairs [i].ShowOnMap (true);
				}
				if (stairs [i].floorDown == gridlayer && stairs [i].linkedNodeDown != null && stairs [i].linkedNodeDown.showOnMap) {
					stairs [i].ShowOnMap (true);
				}
			}
		}
    }

    /// <summary>
    /// Hides the map.
    /// </summary>
    /// <param name="gridlayer">Gridlayer.</param>
    private void HideMap(int gridlayer) {

        // Only the given layer's nodes are restored. This must be the layer that ShowMap last
        // displayed.
        Transform activeGridlayer = gridTr.Find("GridLayer" + gridlayer );
        
        IntVector3 gridDims = gridInfo.gridDimensions;

        // for all the nodes inside the layer, we hide them from the map.
        for (int i = 0; i < gridDims.x; i++) {
            for (int j = 0; j < gridDims.z; j++) {

                // grabbing the node we'll be returning from the map.
                WorldNode tempNode = activeGridlayer.Find("Node_" + i.ToString() + "_" + j.ToString()).GetComponent<WorldNode>();

                // restoring its appearance. (we're switching layers if we're here)
                tempNode.ReturnFromMap();
            }
        }

        // looking to hide floors
        for (int i = 0; i < floors.Length; i++) {
            // All floors and stairs are restored whatever their layer, so nothing shown by ShowMap
            // is left over.
            floors[i].ReturnFromMap();
        }

        // looking to hide stairs
        for (int i = 0; i < stairs.Length; i++) {
            stairs [i].ReturnFromMap();
        }
    }
}
