/*
 * Polls the server on a timer for pending messages of type 1, turns the newest one into an invite
 * in InvitePanel, sets the push flags, and then asks the server to delete every message it
 * collected. Update drives the timer and starts the WaitPshtest coroutine; is_wait_psh keeps a
 * second poll from starting until the coroutine clears it. Setting is_makepush from outside adds
 * an invite with fixed test values on the next frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class FBFakePush :MonoBehaviour
{
    static public FBFakePush ins;
    public bool is_makepush = false;
    public float tm_test_psh = 0;
    static public float tm0_test_psh = 8f;
    public bool is_wait_psh = false;

    static public string GetMessagesURL {
        get {
            return "http://203.0.113.10/services/get_message_service.php?gid=" + DortadorServerComponent.componentParameters.gameId;
        }
    }
	static public string SendMessagesURL {
		get {
			return "http://203.0.113.10/services/send_message_service.php?gid=" + DortadorServerComponent.componentParameters.gameId;
		}
	}
	static public string DeleteMessagesURL {
		get {
			return "http://203.0.113.10/services/delete_message_service.php?gid=" + DortadorServerComponent.componentParameters.gameId;
		}
	}

    void Awake() {
        ins = this;

        // Starting half a second short of the interval makes the first poll run about half a
        // second after Awake; with the default 8 s, later polls run 8 s after the previous one
        // finishes.
        tm_test_psh = tm0_test_psh - 0.5f;
    }
    void Update() {
        #region push test
        if (!is_wait_psh){
            tm_test_psh += Time.deltaTime;
            if (tm_test_psh > tm0_test_psh){
                tm_test_psh = 0;

                is_wait_psh = true;
                StartCoroutine(WaitPshtest());
            }
        } else {

        }

        if (is_makepush){
            string  inviterId = "test_id";
            string  inviterName = "test_name";

            InvitePanel.AddInviteMessage(inviterName, inviterId);

            is_makepush = false;
        }
        #endregion
    }
    System.Collections.IEnumerator WaitPshtest(){
        // When server operations are not allowed the poll ends at once and the timer starts again.
        if (! CurlingServerFunctions.IsCanExecuteServerOperation(null)){
            is_wait_psh = false;
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("uid", ExtendedUser.mainUser.idInServer);

        WWW request = new WWW(FBFakePush.GetMessagesURL, form);
        yield return request;

        // A failed request or an unexpected reply is only logged, leaving msgList null so nothing
        // is shown or deleted.
        IList msgList = null;
        try {
            if (request.error != null) {
                throw new Exception("No response from server");
            }
            
            IDictionary resdict = (IDictionary)MiniJSON_dortador.jsonDecode(request.text);
            msgList = (IList)resdict["message"];
        } catch (Exception ex) {
            Debug.Log("Get push from server error: " + ex.Message + request.text);
        }

        string	mids = string.Empty;
        IDictionary last_message = null;
        if (msgList != null){
            // Ids of all type-1 messages are joined with ", " for deletion, while only the last
            // one in the list is shown.
            for (int i=0; i < msgList.Count; i++){
                IDictionary resdict = (IDictionary)msgList[i];
                if (resdict.Contains("type") && int.Parse(resdict["type"] as string) == 1){
                    if (last_message != null){
                        mids += ", ";
                    }
                    mids += resdict["id"];
                    last_message = resdict;
                }
            }
        }
        if (last_message != null) {
            string	inviterId = last_message["senderGuid"] as string;
            string	inviterMessage = last_message["message"] as string;
            Debug.Log("inviterMessage: " + inviterMessage);
            // The message body is itself JSON with text, name and type; if it does not decode, the
            // raw body is used as the inviter name.
            IDictionary   inviterDict = (IDictionary)MiniJSON_dortador.jsonDecode(inviterMessage);
            string  mname = inviterMessage;
            string  mtype = string.Empty;
            string  mtext = string.Empty;
            if (inviterDict != null){
                mtext = inviterDict["text"] as string;
                mname = inviterDict["name"] as string;
                mtype = inviterDict["type"] as string;
            }
            
            InvitePanel.AddInviteMessage(mname, inviterId);
            PushProcessor.isPushReceived = true;
            // Any type other than "GameInvite", including a missing one, marks the push as being
            // about a saved game.
            if (mtype == "GameInvite") {
                InterfaceScript.isPushAboutSavedGame = false;
            } else {
                InterfaceScript.isPushAboutSavedGame = true;
            }
            
            // All collected ids are deleted, including those of the type-1 messages that were not
            // shown.
            form = new WWWForm();
            form.AddField("mid", mids);
            request = new WWW(FBFakePush.DeleteMessagesURL, form);
            yield return request;
        }

        is_wait_psh = false;
        yield break;
    }
}
