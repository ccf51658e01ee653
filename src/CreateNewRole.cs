/*
 * An immediate-mode form where the player types a name and picks a sex. Create queues an
 * sCreateRole packet through TPacket, then GSocket sends it. mStateStr shows the status text.
 */
using UnityEngine;

public class CreateNewRole : BaseUI
{
    public bool mIsSendingProtocal;
    string mStateStr = "Nothing";
    string mNameStr = "name";
    byte mSex = 2;
    const string MAIN_NAME = "Main";
    const byte FEMALE = 1;
    const byte MALE = 2;

    void Start()
    {
    }

    void OnGUI()
    {
        GUI.Label(new Rect(300, 350, 150, 20), mStateStr);

        if (mSex == MALE)
        {
            GUI.Label(new Rect(300, 450, 150, 20), "MALE");
        }
        else
        {
            GUI.Label(new Rect(300, 450, 150, 20), "FEMALE");
        }

        // TextArea returns the edited text on each call; assigning it back keeps typing across
        // frames.
        mNameStr = GUI.TextArea(new Rect(300, 500, 150, 20), mNameStr);

        // Create Role
        if (GUI.Button(new Rect(500, 300, 150, 50), "Create"))
        {
            // Only null is rejected, so an empty name still reaches DoCreateNewRole.
            if (mNameStr != null)
                DoCreateNewRole();
        }

        //Sex MALE                    
        if (GUI.Button(new Rect(500, 350, 75, 50), "MALE"))
        {
            mSex = MALE;
        }

        //Sex FEMALE
        if (GUI.Button(new Rect(575, 350, 75, 50), "FEMALE"))
        {
            mSex = FEMALE;
        }        
    }

    public void SetCreateRoleStateStr(string str)
    {
        mStateStr = str;
    }

    public void OpenGame()
    {
    }

    public void DoCreateNewRole()
    {
        // The sending flag and status text are set before the packet goes out.
        // SetCreateRoleStateStr lets other code replace the status afterward.
        mIsSendingProtocal = true;
        SetCreateRoleStateStr("CreateIng");
        // The packet must be pushed before SendMsg, which sends what TPacket holds.
        TPacket.PushType<sCreateRole>(new sCreateRole
            {
                Name = mNameStr,
                Sex = mSex
            });
        GSocket.SendMsg(1, 72);
    }    
}
