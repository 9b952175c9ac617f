/*
 * Loads a dialogue graph from an XML text asset into a flat list of DialogueNode objects and a
 * dictionary of user variables. The constructor picks a DialogueSkip overload from whichever skip
 * fields are set, then parses once. Parsing walks each DialogEntry: group and root entries yield
 * link-only nodes, and the Title fields of the entry yield nodes for actions, spoken lines and
 * menu options, all appended in document order. actorName, conversant and mood are shared across
 * entries, so a value set by one entry carries into the next unless it is overwritten.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class Dialogue {

	// VARIABLES:

	// whole xml file (all this conversation)
	public TextAsset file;
	/// <summary>
	/// Nodes are added in document order, and one entry can add several nodes with the same ID; for
	/// example, a root entry with Dialogue Text adds a link-only node and a line node.
	/// </summary>
	public List<DialogueNode> nodes = new List<DialogueNode> ();

	// skip conditions
	public bool skippable;
	public DialogueSkip skip;

	// section elments
	private string actorName;
	private string conversant;
	private string mood;
	private string locString;
	private string nodeAction;

	// node elements
	private string lineText;

    // Constructors
    public Dialogue(TextAsset file, SkipData skippingData, bool canSkip)
	{
		this.file = file;
        skip = new DialogueSkip();

        if (skippingData != null)
        {
            // The overloads are tried from the most fields to the fewest, and every branch except
            // the party-only one needs nodeIndexData to differ from (-1, -1, -1). If no branch
            // matches, or skippingData is null, skip keeps the default created just above.
            if (skippingData.partyData != null && skippingData.sceneToChangeData != "" && skippingData.nodeIndexData != new IntVector3(-1, -1, -1))
            {
                skip = new DialogueSkip(skippingData.partyData, skippingData.sceneToChangeData, skippingData.nodeIndexData, skippingData.facingData, skippingData.specialActions);
            }
            else if (skippingData.sceneToChangeData != "" && skippingData.nodeIndexData != new IntVector3(-1, -1, -1))
            {
                skip = new DialogueSkip(skippingData.sceneToChangeData, skippingData.nodeIndexData, skippingData.facingData, skippingData.specialActions);
            }
            else if (skippingData.partyData != null && skippingData.nodeIndexData != new IntVector3(-1, -1, -1))
            {
                skip = new DialogueSkip(skippingData.partyData, skippingData.nodeIndexData, skippingData.facingData, skippingData.specialActions);
            }
            else if (skippingData.partyData != null)
            {
                skip = new DialogueSkip(skippingData.partyData, skippingData.specialActions);
            }
            else if (skippingData.nodeIndexData != new IntVector3(-1, -1, -1))
            {
                skip = new DialogueSkip(skippingData.nodeIndexData, skippingData.facingData, skippingData.specialActions);
            }
        }

        skippable = canSkip;
        // GetElements appends to nodes and adds to variab without clearing either, so nodes is
        // emptied here before the single parse.
        nodes.Clear();
        GetElements(file);
    }
	

	public void GetTutorialElements(TextAsset thisFile)
	{
	}

	// Getters data from file
	public void GetElements(TextAsset thisFile) {

		// get document
		XmlDocument node = new XmlDocument();
		// LoadXml throws XmlException on malformed text, so a bad asset makes construction fail.
		node.LoadXml (thisFile.text);

		// section
		XmlNodeList xnListSection = node.GetElementsByTagName ("Conversation");

		foreach(XmlNode info in xnListSection)
		{
			foreach (XmlNode xn in info.ChildNodes) {
				foreach (XmlNode child in xn.ChildNodes) {
					// Each conversation field must begin with a Title whose next sibling holds the
					// value. A Ligero title with the value True (case-sensitive) sets
					// lightDialogue, and nothing sets it back to false. A field without children
					// throws NullReferenceException here.
					if (child.FirstChild.Name == "Title" && child.FirstChild.InnerText == "Ligero" && child.FirstChild.NextSibling.InnerText == "True") {
						lightDialogue = true;
					}
				}
			}
		}

		// entry
		XmlNodeList xnListEntry = node.GetElementsByTagName ("DialogEntry");
		// Each entry needs IsGroup and ID attributes, and IsRoot when IsGroup is not true; a
		// missing one makes the attribute indexer return null, and reading Value then throws.
		foreach (XmlNode info in xnListEntry) {

            // We have a sequencer root node
            if (((XmlNode)info.Attributes ["IsGroup"]).Value == "true")
            {

                // A group entry collects every DestinationDialogID from all its links, whereas the
                // action and line nodes below read only the first link.
                List<int> node2Id = new List<int> ();

                XmlNodeList nextNode = info.ChildNodes;

                foreach (XmlNode next in nextNode)
                {

                    if (next.Name == "OutgoingLinks")
                    {

                        XmlNodeList nextNodes = next.ChildNodes;

                        foreach (XmlNode siguiente in nextNodes)
                        {

                            XmlAttributeCollection theNode = siguiente.Attributes;

                            foreach (XmlAttribute id in theNode)
                            {
                                if (((XmlNode)id).Name == "DestinationDialogID")
                                {
                                    int left;
                                    // TryParse leaves 0 on failure, so an ID that cannot be parsed
                                    // becomes a link to node 0.
                                    int.TryParse(((XmlNode)id).Value, out left);
                                    node2Id.Add(left);
                                }
                            }
                        }
                    }
                }

                int sequencerId;
                int.TryParse(((XmlNode)info.Attributes["ID"]).Value, out sequencerId);

                List<DialogueLine> lines = new List<DialogueLine> ();

                // The group node carries no lines and empty condition strings; it only routes to
                // its links.
                DialogueNode holder = new DialogueNode(sequencerId, lines, node2Id, "", "");

                nodes.Add (holder);

            }
            else if (((XmlNode)info.Attributes["IsRoot"]).Value == "true")
            {

                List<int> node1Id = new List<int>();

                XmlNodeList nextNode = info.ChildNodes;

                foreach (XmlNode next in nextNode)
                {

                    if (next.Name == "OutgoingLinks")
                    {

                        XmlNodeList nextNodes = next.ChildNodes;

                        foreach (XmlNode siguiente in nextNodes)
                        {

                            XmlAttributeCollection theNode = siguiente.Attributes;

                            foreach (XmlAttribute id in theNode)
                            {
                                if (((XmlNode)id).Name == "DestinationDialogID")
                                {
                                    int left;
                                    int.TryParse(((XmlNode)id).Value, out left);
                                    node1Id.Add(left);
                                }
                            }
                        }
                    }
                }
                int dialogoId;
                int.TryParse(((XmlNode)info.Attributes["ID"]).Value, out dialogoId);

                List<DialogueLine> lines = new List<DialogueLine>();

                // Root nodes use the overload that takes an ID and links, with no lines.
                DialogueNode dialogo = new DialogueNode(dialogoId, node1Id);

                nodes.Add(dialogo);
            }

            // This pass runs for every entry, including the group and root entries already added
            // above.
            XmlNodeList fields = info.ChildNodes;

			foreach (XmlNode field in fields) {

				if (field.Name == "Fields") {

					XmlNodeList subfields = field.ChildNodes;

					foreach (XmlNode subfield in subfields) {

						XmlNodeList subsubfields = subfield.ChildNodes;
						// section variables
						foreach (XmlNode subsubfield in subsubfields) {

							// Actor ID
							if (subsubfield.Name == "Title" 
								&& subsubfield.InnerText == "Actor"
								&& subsubfield.NextSibling.InnerText != "") {

								string actorID = subsubfield.NextSibling.InnerText;

								// get the list of actor entries for the Actor ID property
								XmlNodeList potentialActors = node.GetElementsByTagName("Actor");
								foreach (XmlNode potActor in potentialActors) {
									// we found a match, this is the Actor
									if (((XmlNode)potActor.Attributes[0]).Value == actorID) {
                                        var chunk = potActor.FirstChild.FirstChild.InnerText;
                                        // This drops the first four characters of the text of the
                                        // actor's first grandchild; a text shorter than four
                                        // characters throws ArgumentOutOfRangeException. If
                                        // several actors match, the last one wins.
                                        actorName = chunk.Substring(4);	
									}
								}
							}

							// Conversant ID
							if (subsubfield.Name == "Title" 
								&& subsubfield.InnerText == "Conversant"
								&& subsubfield.NextSibling.InnerText != "") {

								string conversantID = subsubfield.NextSibling.InnerText;

								// get the list of actor entries for the Actor ID property
								XmlNodeList potentialActors = node.GetElementsByTagName("Actor");
								foreach (XmlNode potActor in potentialActors) {
									// we found a match, this is the Actor
									if (((XmlNode)potActor.Attributes[0]).Value == conversantID) {

										if (conversantID != actorName) {
                                            var chunk = potActor.FirstChild.FirstChild.InnerText;
                                            conversant = chunk.Substring (4);
										} else {
											conversant = "";
										}
									}
								}
							}

							// Localized string
							if (subsubfield.Name == "Title" 
								&& subsubfield.InnerText == InterfaceInfo.current.languaje.ToString()
								&& subsubfield.NextSibling.InnerText != "") {

								// Field Titles are compared with
								// InterfaceInfo.current.languaje.ToString(), so they must match
								// the enum names exactly.
								locString = subsubfield.NextSibling.InnerText;
							}

							// Action
							if (subsubfield.Name == "Title" 
								&& subsubfield.InnerText == "Action"
								&& subsubfield.NextSibling.InnerText != "") {

								nodeAction = subsubfield.NextSibling.InnerText;

								int id;
								int.TryParse(((XmlNode)info.Attributes["ID"]).Value, out id);

								List<int> newId = new List<int>();

								int nid;

								// Three ParentNode steps climb from the Title through Field and
								// Fields back to the DialogEntry, whose OutgoingLinks element
								// holds the links.
								XmlNodeList possibleNodes = subsubfield.ParentNode.ParentNode.ParentNode.ChildNodes;
								foreach (XmlNode xNode in possibleNodes)
								{
									if (xNode.Name == "OutgoingLinks" && xNode.FirstChild != null)
									{
										// Only the first link element is read, so an action node
										// gets only the IDs from that link.
										XmlAttributeCollection theNode = xNode.FirstChild.Attributes;

										foreach (XmlAttribute idx in theNode)
										{
											if (((XmlNode)idx).Name == "DestinationDialogID")
											{
												int.TryParse(((XmlNode)idx).Value, out nid);
												newId.Add(nid);
											}

										}
									}
								}

								DialogueNode node2 = new DialogueNode(id, newId, nodeAction);

								nodes.Add (node2);
							}

							// Dialogue Text
							if (subsubfield.Name == "Title"
								&& subsubfield.InnerText == "Dialogue Text"
								&& subsubfield.NextSibling.InnerText != "")
							{

								int nodeId;
								int nid;
								string condKey = "";
								string condValu = "";

								List<int> newId = new List<int>();

								int.TryParse (((XmlNode)info.Attributes ["ID"]).Value, out nodeId);

								// For any language other than ENG, the text comes from the field
								// titled with the language name; if there is none, lineText stays
								// empty even when English text exists.
								if (InterfaceInfo.current.languaje != InterfaceInfo.Lang.ENG) {

									// Two ParentNode steps reach Fields, so this scans the sibling
									// Field elements, and each of them must have a first child.
									XmlNodeList possibleNodes = subsubfield.ParentNode.ParentNode.ChildNodes;
									// mood is reset for each line and set only from a non-empty
									// Mood field.
									mood = "";
									lineText = "";
									foreach (XmlNode xNode in possibleNodes) {
										if (xNode.FirstChild.Name == "Title" && xNode.FirstChild.InnerText == InterfaceInfo.current.languaje.ToString()) {
											lineText = xNode.FirstChild.NextSibling.InnerText;
										}
										if (xNode.FirstChild.Name == "Title" && xNode.FirstChild.InnerText == "Mood" && xNode.FirstChild.NextSibling.InnerText != "") {
											mood = xNode.FirstChild.NextSibling.InnerText;
										}
									}

								} else {

									lineText = subsubfield.NextSibling.InnerText;
									
									XmlNodeList possibleNodes = subsubfield.ParentNode.ParentNode.ChildNodes;
									mood = "";
									foreach (XmlNode xNode in possibleNodes) {
										if (xNode.FirstChild.Name == "Title" && xNode.FirstChild.InnerText == "Mood" && xNode.FirstChild.NextSibling.InnerText != "") {
											mood = xNode.FirstChild.NextSibling.InnerText;
										}
									}
								}

								XmlNodeList possibleNodes2 = subsubfield.ParentNode.ParentNode.ParentNode.ChildNodes;
								foreach (XmlNode xNode in possibleNodes2) {
									if (xNode.Name == "OutgoingLinks" && xNode.FirstChild != null) {
										XmlAttributeCollection theNode = xNode.FirstChild.Attributes;
										foreach (XmlAttribute idx in theNode) {
											if (((XmlNode)idx).Name == "DestinationDialogID") {
												int.TryParse(((XmlNode)idx).Value, out nid);
												newId.Add(nid);
											}
										}
									}

									// Special conditions
									if (xNode.Name == "ConditionsString") {
										string text = xNode.InnerText;
										char[] delimiterChars = {'[', ']', '\"'};

										string[] words = text.Split(delimiterChars);

										if (xNode.InnerText != "") {

											// For a text such as Variable["Key"] == "Val",
											// splitting on brackets and quotes gives Variable, '',
											// Key, '', ' == ', Val, '', so words[2] is the key and
											// words[5] is the value. A text with fewer than six
											// pieces throws IndexOutOfRangeException.
											condKey = words[2];
											condValu = words[5];


										}
									}
								}

								// Speaker and listener come from the shared fields, so they may be
								// left over from an earlier entry.
								DialogueLine ln = new DialogueLine(lineText, "", "");
								ln.talkingActor = actorName;
								ln.listeningActor = conversant;
								ln.mood = mood;

								List<DialogueLine> lns = new List<DialogueLine>();
								lns.Add (ln);
								// The condition from ConditionsString is stored on the node,
								// whereas menu options store theirs on the line.
								DialogueNode holder = new DialogueNode(nodeId, lns, newId, condKey, condValu);
								
								nodes.Add (holder);
							}

							// Menu Text
							if (subsubfield.Name == "Title"
								&& subsubfield.InnerText == "Menu Text"
								&& subsubfield.NextSibling.InnerText != "")
							{

								int Menuid;
								int nid = 0;


								int.TryParse (((XmlNode)info.Attributes ["ID"]).Value, out Menuid);


								string condKey;
								string condValu;
								// here we have to pick the localized string

								List<int> fnId = new List<int>();
								// For languages other than ENG, only dialogueText is set, from the
								// language field; if no such field is found, the line keeps
								// DialogueLine's defaults.
								DialogueLine ln = new DialogueLine();

								if (InterfaceInfo.current.languaje == InterfaceInfo.Lang.ENG) {

									ln = new DialogueLine (subsubfield.NextSibling.InnerText, "", "");

								} else {
									
									XmlNodeList possibleNodes = subsubfield.ParentNode.ParentNode.ChildNodes;
									foreach (XmlNode xNode in possibleNodes) {
										if (xNode.FirstChild.Name == "Title" && xNode.FirstChild.InnerText == InterfaceInfo.current.languaje.ToString()) {
											ln.dialogueText = xNode.FirstChild.NextSibling.InnerText;  
										}
									}
								}


								XmlNodeList possibleNodes2 = subsubfield.ParentNode.ParentNode.ParentNode.ChildNodes;
								foreach (XmlNode xNode in possibleNodes2) {
									if (xNode.Name == "OutgoingLinks" && xNode.FirstChild != null) {
										XmlAttributeCollection theNode = xNode.FirstChild.Attributes;
										foreach (XmlAttribute idx in theNode) {
											if (((XmlNode)idx).Name == "DestinationDialogID") {
												int.TryParse (((XmlNode)idx).Value, out nid);
												// nextNode gets the last DestinationDialogID of the
												// first link; without a link it keeps DialogueLine's
												// default, not the local 0.
												ln.nextNode = nid;
											}
										}
									}
									// Menu options read their condition from UserScript rather
									// than ConditionsString, using the same split as dialogue
									// lines.
									if (xNode.Name == "UserScript") {
										string text = xNode.InnerText;
										char[] delimiterChars = {'[', ']', '\"'};

										string[] words = text.Split(delimiterChars);

										if (xNode.InnerText != "") {
											condKey = words[2];
											condValu = words[5];
											ln.conditionKey = words[2];
											ln.conditionValue = words[5];
										}
									}
								}

								// OPTION in talkingActor and mood marks the line as a choice
								// rather than spoken text.
								ln.talkingActor = "OPTION";
								ln.mood = "OPTION";

								List<DialogueLine> lns = new List<DialogueLine> ();
								lns.Add (ln);
								DialogueNode holder = new DialogueNode (Menuid, lns, fnId, "", "");
								// fnId is empty, so the node's only next ID is the line's
								// nextNode.
								holder.nextNode.Add (holder.lines [0].nextNode);
								nodes.Add (holder);
								Debug.Log("MENU TEXT ID -------------------------------------------------------------------------------- " + holder.lines[0].dialogueText + " " + holder.lines[0].nextNode);
							}
						}
					} //foreach Node
				} // field == Fields
			} 
		}
	

        // read user variables
        XmlNodeList xnListAudioClip = node.GetElementsByTagName("UserVariable");
        // Each UserVariable is searched three levels down for a node whose text is Name or
        // InitialValue, and the sibling after that node holds the value. Entries without a Name
        // are skipped.
        foreach (XmlNode xn in xnListAudioClip)
        {

            string thisName = string.Empty;
            string thisValue = string.Empty;

            foreach (XmlNode child in xn.ChildNodes)
            {
                foreach (XmlNode grandChild in child.ChildNodes)
                {
                    foreach (XmlNode gran2Child in grandChild.ChildNodes)
                    {

                        if (gran2Child.InnerText == "Name")
                        {
                            thisName = gran2Child.NextSibling.InnerText;
                        }
                        if (gran2Child.InnerText == "InitialValue")
                        {
                            thisValue = gran2Child.NextSibling.InnerText;
                        }
                    }
                }
            }

            if (thisName != string.Empty)
            {
                // Dictionary.Add throws ArgumentException on a duplicate name, including a name
                // left from an earlier GetElements call, because variab is never cleared.
                variab.Add(thisName, thisValue);
            }
        }
    }
	public Dictionary<string, string> variab = new Dictionary<string, string>();
	public bool lightDialogue = false;
}
