/*
 * Builds a WPF page that edits one SoundProject: it lists the project's sound files, lets the user
 * assign those files by byte id to the slots of motor states and transitions, user functions and
 * their three input items, random sounds and the shared brake sound, and edits each item's numeric
 * settings. Three trees pick the current item, and their ItemClick handlers place one of six
 * reusable config panels into configContent and fill it from the project. Edits and drops from a
 * panel are written straight into the project entry keyed by the tree's CurrentItem.Key. A slot
 * value of 255 means empty, and each change is followed by a reload of the tree's IsFull flags and
 * then of the panel, so the screen is rebuilt from the project after every edit. Playback goes
 * through a WavePlayer held in one field, and SoundDataUpdateEvent is raised after file deletion
 * and after adds made through the dialog or addSoundFile.
 */
using dorviRo.View;
using dorviRo.Windows;
using DorteLor;
using DorteLor._80XX;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WpfCustomControlLibrary;

namespace dorviRo
{
    /// <summary>
    /// Interaction logic for DXSoundConfigPage.xaml
    /// </summary>
    public partial class DXSoundConfigPage : Page
    {
        /// <summary>
        /// Raised with null arguments after a file is deleted, after each successful add in the
        /// open-file dialog and after addSoundFile succeeds. The drag-and-drop add paths reload the
        /// views but do not raise it, so subscribers hear only of the changes listed here. Every
        /// raise checks for null first, so the page works with no subscriber.
        /// </summary>
        public event CallBackEvent SoundDataUpdateEvent;

        /// <summary>
        /// The six config panels are created once in initConfigView and then reused. Switching
        /// items only wraps an existing instance in a new Frame, so a panel keeps its event
        /// subscriptions and any control state it holds across switches, and every Reload method
        /// must overwrite each control it shows.
        /// </summary>
        DXMotoSoundConfigView motoConfigView;
        DXMidSoundConfigView midConfigView;
        DXRandomSoundConfigView randomConfigView;
        DXUserSoundConfigView userConfigView;
        DXBreakSoundConfigView breakConfigView;
        DXInputSoundConfigView inputConfigView;

        /// <summary>
        /// The project model that every handler reads and writes. Slot fields hold byte file ids,
        /// with 255 written by the delete handlers to mark an empty slot and tested by the fill and
        /// IsFull logic.
        /// </summary>
        SoundProject sound_project;
        /// <summary>
        /// Holds the WavePlayer made by the most recent play request; it stays null until the first
        /// play, which is why ItemStopEvent checks it before stopping. Each play request replaces
        /// the reference.
        /// </summary>
        DorteLor.WavePlayer player;

        /// <summary>
        /// InitializeComponent has to run first because initUI writes into the named XAML elements,
        /// and sound_project must be set before initUI because initUI and every reload method it
        /// calls read it at once.
        /// </summary>
        public DXSoundConfigPage(SoundProject sp)
        {
            InitializeComponent();
            sound_project = sp;
            initUI();
        }

        /// <summary>
        /// Creates the six panels and subscribes to their events. Play, stop and section play share
        /// one handler each across panels, since they need only file names; drag, delete and
        /// settings handlers are per panel because each writes to a different part of the project.
        /// This must run before any Reload*ConfigView, all of which dereference these fields.
        /// </summary>
        private void initConfigView() 
        {
            motoConfigView = new DXMotoSoundConfigView();
            motoConfigView.DragEvent += MotoConfigView_DragEvent;
            motoConfigView.StopEvent += ItemStopEvent;
            motoConfigView.DeleteEvent += MotoConfigView_DeleteEvent;
            motoConfigView.PlayEvent += ItemPlayEvent;
            motoConfigView.SectionPlayEvent += SectionPlayEvent;
            motoConfigView.TopTextChangedEvent += MotoConfigView_TopTextChangedEvent;
            motoConfigView.LeftTextChangedEvent += MotoConfigView_LeftTextChangedEvent;
            motoConfigView.BottomTextChangedEvent += MotoConfigView_BottomTextChangedEvent;
            motoConfigView.RightTextChangedEvent += MotoConfigView_RightTextChangedEvent;

            // The mid panel has no settings events, only eight file slots. Its drag handler reuses
            // updateMotoSoundDataFromIndex, which writes to MidSound_State because the current
            // moto-tree item is not a DXState while this panel is shown.
            midConfigView = new DXMidSoundConfigView();
            midConfigView.DragEvent += MidConfigView_DragEvent;
            midConfigView.StopEvent += ItemStopEvent;
            midConfigView.DeleteEvent += MidConfigView_DeleteEvent;
            midConfigView.PlayEvent += ItemPlayEvent;
            midConfigView.SectionPlayEvent += SectionPlayEvent;

            // The random panel edits loop count and volume on the Random_Sound entry keyed by the
            // random tree's current item.
            randomConfigView = new DXRandomSoundConfigView();
            randomConfigView.SectionPlayEvent += SectionPlayEvent;
            randomConfigView.DragEvent += RandomConfigView_DragEvent;
            randomConfigView.loopChangedEvent += RandomConfigView_loopChangedEvent;
            randomConfigView.volumeChangedEvent += RandomConfigView_volumeChangedEvent;
            randomConfigView.PlayEvent += ItemPlayEvent;
            randomConfigView.StopEvent += ItemStopEvent;
            randomConfigView.DeleteEvent += RandomConfigView_DeleteEvent;

            // The brake panel's volume, minimum and end values go to project-level fields, not to
            // an entry keyed by a tree item, so there is a single brake configuration per project.
            breakConfigView = new DXBreakSoundConfigView();
            breakConfigView.SectionPlayEvent += SectionPlayEvent;
            breakConfigView.DragEvent += BreakConfigView_DragEvent;
            breakConfigView.PlayEvent += ItemPlayEvent;
            breakConfigView.StopEvent += ItemStopEvent;
            breakConfigView.DeleteEvent += BreakConfigView_DeleteEvent;
            breakConfigView.volumeChangedEvent += BreakConfigView_volumeChangedEvent;
            breakConfigView.minimumChangedEvent += BreakConfigView_minimumChangedEvent;
            breakConfigView.endChangedEvent += BreakConfigView_endChangedEvent;

            // The user panel edits volume, function name, type and icon of the User_Sound entry
            // for the current user-tree item.
            userConfigView = new DXUserSoundConfigView();
            userConfigView.SectionPlayEvent += SectionPlayEvent;
            userConfigView.PlayEvent += ItemPlayEvent;
            userConfigView.StopEvent += ItemStopEvent;
            userConfigView.DeleteEvent += UserConfigView_DeleteEvent;
            userConfigView.volumeChangedEvent += UserConfigView_volumeChangedEvent;
            userConfigView.functionChangedEvent += UserConfigView_functionChangedEvent;
            userConfigView.soundTypeEvent += UserConfigView_soundTypeEvent;
            userConfigView.soundIconEvent += UserConfigView_soundIconEvent;
            userConfigView.DragEvent += UserConfigView_DragEvent;

            // One input panel serves all three input items of the user tree; its handlers look up
            // User_InputHall by the current item's key, so the panel edits whichever input item is
            // selected.
            inputConfigView = new DXInputSoundConfigView();
            inputConfigView.DragEvent += InputConfigView_DragEvent;
            inputConfigView.SectionPlayEvent += SectionPlayEvent;
            inputConfigView.PlayEvent += ItemPlayEvent;
            inputConfigView.StopEvent += ItemStopEvent;
            inputConfigView.DeleteEvent += InputConfigView_DeleteEvent;
            inputConfigView.soundTypeEvent += InputConfigView_soundTypeEvent;
            inputConfigView.volumeChangedEvent += InputConfigView_volumeChangedEvent;
            inputConfigView.reverseChangedEvent += InputConfigView_reverseChangedEvent;
        }

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so selectors inside the tab pages can also
        /// raise it here. Tabs 0 to 2 show and reload the panel that fits their tree's current
        /// item, as a click on that item does, so a panel never edits another item than the one it
        /// shows. Tabs 3 and 4 leave the panel as it was. A new Frame is made each time, while the
        /// config view instances are reused and keep the handlers wired in initConfigView.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (tabControl.SelectedIndex == 0)
            {
                // Passing null sender and args works because the ItemClick handlers read only the
                // trees' CurrentItem, never their parameters.
                motoSoundView_ItemClick(null, null);
            }
            else if (tabControl.SelectedIndex == 1)
            {
                userSoundView_ItemClick(null, null);
            }
            else if(tabControl.SelectedIndex == 2)
            {
                randomSoundView_ItemClick(null, null);
            }
        }

        private void initUI() 
        {
            // Engine_Type is converted to Int16; 0 picks one resource text and any other value
            // picks the other. The as string cast gives null when the resource is missing, and a
            // null string concatenates as empty text.
            string engineType = System.Convert.ToInt16(sound_project.Engine_Type) == 0 ? this.TryFindResource("蒸汽") as string : this.TryFindResource("内燃/电力") as string;
            // The ?.ToString guard keeps a missing resource from throwing; the label then shows
            // only the colon and value for that part.
            soundConfigNameLabel.Text = (this.TryFindResource("解码器型号") as string) + ":" + sound_project.Decoder_Moudle + "   " + (this.TryFindResource("发动机类型")?.ToString()) + ":" + engineType;
            normalCVView.SoundProject = sound_project;
            // The id is shown as text; informationView_SoundIdChangedEvent parses the edited text
            // back with UInt64.Parse.
            informationView.SoundIdTextBox.Text = sound_project.Sound_Mac_ID.ToString();
            informationView.SoundNameTextBox.Text = sound_project.Sound_Name.ToString();

            // Panels must exist before the reload calls below, which write into their controls.
            initConfigView();

            // Only the moto, user and random trees and their default panels are filled at start;
            // the mid, brake and input panels are filled when their item is first clicked or when
            // a file is deleted. Each reload here assumes the tree already has a CurrentItem.
            reloadMotoSoundView();
            reloadMotoConfigView();

            ReloadUserSoundView();
            ReloadUserConfigView();

            ReloadRandomSoundView();
            ReloadRandomConfigView();

            // The file list is filled last; it depends only on SoundFiles, not on any tree.
            reloadSoundListView();
        }

        /// <summary>
        /// Accepts only a string[] payload, treated as file paths; a drop with any other data type
        /// is ignored. Only the first path is used, so dropping several files adds one, and an
        /// empty array throws on array[0]. A non-empty string from AddSoundFile is taken as
        /// success. This path does not raise SoundDataUpdateEvent.
        /// </summary>
        private void soundListView_DragEvent(object data, string msg)
        {
            if (data is string[])
            {
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                if (sound_project.AddSoundFile(filePath).Length > 0)
                {
                    reloadSoundListView();
                }
            }
        }
        /// <summary>
        /// index is the row position written as id by reloadSoundListView, which is the array index
        /// into SoundFiles, not File_ID. The bounds check turns a stale index after a delete into a
        /// no-op.
        /// </summary>
        private void soundListView_PlayEvent(int index)
        {
            if (sound_project.SoundFiles == null || index < 0 || index >= sound_project.SoundFiles.Length)
            {
                return;
            }

            // Playback here goes through the Sound_File itself, not through the player field, so
            // ItemStopEvent does not stop it.
            DorteLor._80XX.Sound_File file = sound_project.SoundFiles[index];
            file.Play();
        }

        /// <summary>
        /// Same index rule as the play handler; stopping is done on the Sound_File, independent of
        /// the player field.
        /// </summary>
        private void soundListView_StopEvent(int index)
        {
            if (sound_project.SoundFiles == null || index < 0 || index >= sound_project.SoundFiles.Length)
            {
                return;
            }

            DorteLor._80XX.Sound_File file = sound_project.SoundFiles[index];
            file.Stop();
        }

        /// <summary>
        /// The list is cleared before the null check, so a project with no files shows an empty
        /// list instead of stale rows.
        /// </summary>
        private void reloadSoundListView()
        {
            soundListView.listView.Items.Clear();

            if (sound_project.SoundFiles == null)
            {
                return;
            }

            // Each row is an anonymous object whose id is the array position i; the list's play,
            // stop and delete events pass this position back. Example: the third file gets id 2
            // whatever its File_ID is.
            for (int i = 0; i < sound_project.SoundFiles.Length; i++)
            {
                DorteLor._80XX.Sound_File file = sound_project.SoundFiles[i];
                soundListView.listView.Items.Add(new
                {
                    id = i,
                    FileName = file.File_Name,
                    size = file.File_Length
                });
            }
        }

        /// <summary>
        /// Deletes by File_ID after resolving the row position, then rebuilds every dependent view.
        /// Slots that still hold the removed id will show as empty because containsSoundFileID no
        /// longer finds that id.
        /// </summary>
        private void soundListView_DeleteEvent(int index)
        {
            if (sound_project.SoundFiles == null || index < 0 || index >= sound_project.SoundFiles.Length)
            {
                return;
            }

            sound_project.DeleteSoundFile(sound_project.SoundFiles[index].File_ID);

            // Subscribers are told before the views are rebuilt; they get null sender and message.
            if (SoundDataUpdateEvent != null)
            {
                SoundDataUpdateEvent(null, null);
            }

            // The IsFull flags of all three trees are refreshed, since the removed file may have
            // been assigned in any of them.
            reloadMotoSoundView();
            ReloadRandomSoundView();
            ReloadUserSoundView();
            // Every tree's matching panel is reloaded, shown or not, so the panel the user sees
            // next already reflects the deletion. The choice matters: reloadMotoConfigView reads
            // MotoSound_State and ReloadMidConfigView reads MidSound_State for the current key.
            if (motoSoundView.CurrentItem is DXState)
            {
                reloadMotoConfigView();
            }
            else 
            {
                ReloadMidConfigView();
            }

            // BreakItem is compared by reference; only that item uses the brake panel and
            // project-level brake fields.
            if (randomSoundView.CurrentItem == randomSoundView.BreakItem)
            {
                ReloadBreakConfigView();
            }
            else 
            {
                ReloadRandomConfigView();
            }

            // The three input items are also compared by reference; they use User_InputHall
            // instead of User_Sound.
            if (userSoundView.CurrentItem == userSoundView.input1Item || userSoundView.CurrentItem == userSoundView.input2Item || userSoundView.CurrentItem == userSoundView.input3Item)
            {
                ReloadInputConfigView();
            }
            else 
            {
                ReloadUserConfigView();
            }

            // The file list is rebuilt last so its row ids match the new SoundFiles positions.
            reloadSoundListView();
        }

        /// <summary>
        /// Writes File_ID into one chosen slot of the current moto-tree item, overwriting whatever
        /// it held. A DXState writes to MotoSound_State, anything else to MidSound_State. Indexes 0
        /// to 6 map to their slot; any other value, such as 8 or -1, writes File_7. Example:
        /// File_ID 12, index 3 on a state sets File_3 to 12. Convert.ToByte throws
        /// OverflowException for an id above 255, and the slot is then left unchanged.
        /// </summary>
        private void updateMotoSoundDataFromIndex(UInt16 File_ID, int index)
        {
            // The key is read once, so both branches address the same item even if the selection
            // changes later.
            String key = motoSoundView.CurrentItem.Key;

            if (motoSoundView.CurrentItem is DXState)
            {
                MotoSoundState state = sound_project.MotoSound_State[key];
                if (index == 0)
                {
                    state.File_0 = Convert.ToByte(File_ID);
                }
                else if (index == 1)
                {
                    state.File_1 = Convert.ToByte(File_ID);
                }
                else if (index == 2)
                {
                    state.File_2 = Convert.ToByte(File_ID);
                }
                else if (index == 3)
                {
                    state.File_3 = Convert.ToByte(File_ID);
                }
                else if (index == 4)
                {
                    state.File_4 = Convert.ToByte(File_ID);
                }
                else if (index == 5)
                {
                    state.File_5 = Convert.ToByte(File_ID);
                }
                else if (index == 6)
                {
                    state.File_6 = Convert.ToByte(File_ID);
                }
                else
                {
                    state.File_7 = Convert.ToByte(File_ID);
                }
            }
            else
            {
                // Transitions have the same eight slots as states, so the index mapping is
                // identical.
                MidSoundState transition = sound_project.MidSound_State[key];
                if (index == 0)
                {
                    transition.File_0 = Convert.ToByte(File_ID);
                }
                else if (index == 1)
                {
                    transition.File_1 = Convert.ToByte(File_ID);
                }
                else if (index == 2)
                {
                    transition.File_2 = Convert.ToByte(File_ID);
                }
                else if (index == 3)
                {
                    transition.File_3 = Convert.ToByte(File_ID);
                }
                else if (index == 4)
                {
                    transition.File_4 = Convert.ToByte(File_ID);
                }
                else if (index == 5)
                {
                    transition.File_5 = Convert.ToByte(File_ID);
                }
                else if (index == 6)
                {
                    transition.File_6 = Convert.ToByte(File_ID);
                }
                else
                {
                    transition.File_7 = Convert.ToByte(File_ID);
                }
            }
        }

        /// <summary>
        /// Places File_ID in the first empty slot of the current moto-tree item, scanning File_0 to
        /// File_7 in order. Example: File_0 = 4, File_1 = 255, File_2 = 255 puts the id in File_1.
        /// When all eight slots hold ids, nothing changes and no message is shown. There is no
        /// duplicate check, so one id can occupy several slots.
        /// </summary>
        private void updateMotoSoundData(UInt16 File_ID)
        {
            String key = motoSoundView.CurrentItem.Key;

            if (motoSoundView.CurrentItem is DXState)
            {
                MotoSoundState state = sound_project.MotoSound_State[key];
                // Converting the byte to Int16 before comparing gives the same result as comparing
                // the byte with 255 directly.
                if (Convert.ToInt16(state.File_0) == 255)
                {
                    state.File_0 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_1) == 255)
                {
                    state.File_1 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_2) == 255)
                {
                    state.File_2 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_3) == 255)
                {
                    state.File_3 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_4) == 255)
                {
                    state.File_4 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_5) == 255)
                {
                    state.File_5 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_6) == 255)
                {
                    state.File_6 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_7) == 255)
                {
                    state.File_7 = Convert.ToByte(File_ID);
                }
            }
            else
            {
                // Same first-empty-slot rule for a transition, on MidSound_State.
                MidSoundState transition = sound_project.MidSound_State[key];
                if (Convert.ToInt16(transition.File_0) == 255)
                {
                    transition.File_0 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(transition.File_1) == 255)
                {
                    transition.File_1 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(transition.File_2) == 255)
                {
                    transition.File_2 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(transition.File_3) == 255)
                {
                    transition.File_3 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(transition.File_4) == 255)
                {
                    transition.File_4 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(transition.File_5) == 255)
                {
                    transition.File_5 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(transition.File_6) == 255)
                {
                    transition.File_6 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(transition.File_7) == 255)
                {
                    transition.File_7 = Convert.ToByte(File_ID);
                }
            }
        }

        /// <summary>
        /// Handles a drop onto the moto tree. A string payload is the name of a file already in the
        /// project; a string[] payload is paths to add first. Either way the id goes into the first
        /// empty slot, then IsFull flags are refreshed and the ItemClick handler shows and reloads
        /// the matching panel.
        /// </summary>
        private void motoSoundView_DragEvent(object data, string msg)
        {
            if (data is String)
            {
                // A name not found in SoundFiles returns null and the drop does nothing.
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    updateMotoSoundData(file.File_ID);
                    reloadMotoSoundView();
                    motoSoundView_ItemClick(null, null);
                }
            }
            else if (data is String[])
            {
                // Only the first path is added, as in the list's drop handler.
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string index = sound_project.AddSoundFile(filePath);
                if (index.Length > 0)
                {
                    // The list is reloaded before the slot is set so the new file appears there
                    // too.
                    reloadSoundListView();
                    // The string returned by AddSoundFile is parsed as a decimal id: "7" gives 7,
                    // which is widened to UInt16 for the call. A non-numeric string throws
                    // FormatException here.
                    updateMotoSoundData(Convert.ToByte(index));
                    reloadMotoSoundView();
                    motoSoundView_ItemClick(null, null);
                }
            }
        }

        /// <summary>
        /// Writes the checkbox state to Sound_Wait; reloadMotoSoundView copies it back to the box.
        /// The sender must be a CheckBox with a non-null IsChecked for the cast to succeed.
        /// </summary>
        private void motoSoundView_SpeedClick(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            sound_project.Sound_Wait = (bool)cb.IsChecked;
        }

        /// <summary>
        /// A drop onto one slot of the moto panel replaces that slot's id, even if it was filled,
        /// unlike a drop on the tree, which only fills empty slots.
        /// </summary>
        private void MotoConfigView_DragEvent(object data, int index)
        {
            if (data is String)
            {
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    updateMotoSoundDataFromIndex(file.File_ID, index);
                    reloadMotoSoundView();
                    reloadMotoConfigView();
                }
            }
            else if (data is String[])
            {
                // New files follow the same order as the tree drop: add, reload list, assign, then
                // reload the tree and panel.
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string fileIndex = sound_project.AddSoundFile(filePath);
                if (fileIndex.Length > 0)
                {
                    reloadSoundListView();
                    updateMotoSoundDataFromIndex(Convert.ToByte(fileIndex), index);
                    reloadMotoSoundView();
                    reloadMotoConfigView();
                }
            }
        }

        /// <summary>
        /// The mid panel's slot drop uses the same updater as the moto panel; because this panel is
        /// shown only for a non-DXState item, the write goes to MidSound_State.
        /// </summary>
        private void MidConfigView_DragEvent(object data, int index)
        {
            if (data is String)
            {
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    updateMotoSoundDataFromIndex(file.File_ID, index);
                    reloadMotoSoundView();
                    ReloadMidConfigView();
                }
            }
            else if (data is String[])
            {
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string fileIndex = sound_project.AddSoundFile(filePath);
                if (fileIndex.Length > 0)
                {
                    reloadSoundListView();
                    updateMotoSoundDataFromIndex(Convert.ToByte(fileIndex), index);
                    reloadMotoSoundView();
                    ReloadMidConfigView();
                }
            }
        }

        /// <summary>
        /// Sets each tree item's IsFull flag from its eight slots. The flag is true when at least
        /// one slot differs from 255 and false only when all eight are 255. Example: seven slots at
        /// 255 and File_7 = 3 gives true. Every state and transition in the view must have an entry
        /// under its key in the project dictionaries.
        /// </summary>
        private void reloadMotoSoundView()
        {
            foreach (DXState state in this.motoSoundView.stateItems.Values)
            {
                MotoSoundState motoState = sound_project.MotoSound_State[state.Key];
                if (motoState.File_0 != 255 || motoState.File_1 != 255 || motoState.File_2 != 255 || motoState.File_3 != 255 || motoState.File_4 != 255 || motoState.File_5 != 255 || motoState.File_6 != 255 || motoState.File_7 != 255)
                {
                    state.IsFull = true;
                }
                else
                {
                    state.IsFull = false;
                }
            }

            foreach (DXTransition transition in this.motoSoundView.transitionItems.Values)
            {
                MidSoundState motoState = sound_project.MidSound_State[transition.Key];
                if (motoState.File_0 != 255 || motoState.File_1 != 255 || motoState.File_2 != 255 || motoState.File_3 != 255 || motoState.File_4 != 255 || motoState.File_5 != 255 || motoState.File_6 != 255 || motoState.File_7 != 255)
                {
                    transition.IsFull = true;
                }
                else
                {
                    transition.IsFull = false;
                }
            }

            // The speed checkbox is resynced here as well, so any moto-tree refresh also restores
            // Sound_Wait on screen.
            this.motoSoundView.SpeedCheckBox.IsChecked = sound_project.Sound_Wait;
        }

        /// <summary>
        /// Fills the moto panel for the current DXState: picks which condition boxes are shown from
        /// the key, loads the four condition values, then resolves the eight slot ids to file
        /// names.
        /// </summary>
        private void reloadMotoConfigView() 
        {
            this.motoConfigView.NameLabel.Text = motoSoundView.CurrentItem.Text + (this.TryFindResource("状态")) + (this.TryFindResource("音效配置"));

            this.motoConfigView.CurrentState.Text = motoSoundView.CurrentItem.Text;
            // IsEnabled is reset first because the "C" branch disables the top box and the panel
            // is reused; without this reset the top box would stay disabled after visiting a "C"
            // key.
            this.motoConfigView.TopTextBox.IsEnabled = true;
            // Keys are tested with Contains in the order A, D, C, so a key holding more than one
            // of these letters takes the first matching branch. Example: A1 shows top and left, A9
            // shows top and right, any other A key shows only top.
            if (motoSoundView.CurrentItem.Key.Contains("A"))
            {
                this.motoConfigView.TopTextBox.Visibility = System.Windows.Visibility.Visible;
                this.motoConfigView.BottomTextBox.Visibility = System.Windows.Visibility.Hidden;
                this.motoConfigView.LeftTextBox.Visibility = System.Windows.Visibility.Hidden;
                this.motoConfigView.RightTextBox.Visibility = System.Windows.Visibility.Hidden;

                if (motoSoundView.CurrentItem.Key == "A1")
                {
                    this.motoConfigView.LeftTextBox.Visibility = System.Windows.Visibility.Visible;
                }
                else if (motoSoundView.CurrentItem.Key == "A9")
                {
                    this.motoConfigView.RightTextBox.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else if (motoSoundView.CurrentItem.Key.Contains("D"))
            {
                // For D keys all four boxes start hidden; D1 shows only the left box and D9 only
                // the right box.
                this.motoConfigView.TopTextBox.Visibility = System.Windows.Visibility.Hidden;
                this.motoConfigView.BottomTextBox.Visibility = System.Windows.Visibility.Hidden;
                this.motoConfigView.LeftTextBox.Visibility = System.Windows.Visibility.Hidden;
                this.motoConfigView.RightTextBox.Visibility = System.Windows.Visibility.Hidden;

                if (motoSoundView.CurrentItem.Key == "D1")
                {
                    this.motoConfigView.LeftTextBox.Visibility = System.Windows.Visibility.Visible;
                }
                else if (motoSoundView.CurrentItem.Key == "D9")
                {
                    this.motoConfigView.RightTextBox.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else if (motoSoundView.CurrentItem.Key.Contains("C"))
            {
                // For C keys the top box is hidden and disabled, while bottom, left and right are
                // shown.
                this.motoConfigView.TopTextBox.Visibility = System.Windows.Visibility.Hidden;
                this.motoConfigView.TopTextBox.IsEnabled = false;
                this.motoConfigView.BottomTextBox.Visibility = System.Windows.Visibility.Visible;
                this.motoConfigView.LeftTextBox.Visibility = System.Windows.Visibility.Visible;
                this.motoConfigView.RightTextBox.Visibility = System.Windows.Visibility.Visible;
            }
            else 
            {
                // Any key without A, D or C shows all four boxes.
                this.motoConfigView.TopTextBox.Visibility = System.Windows.Visibility.Visible;
                this.motoConfigView.BottomTextBox.Visibility = System.Windows.Visibility.Visible;
                this.motoConfigView.LeftTextBox.Visibility = System.Windows.Visibility.Visible;
                this.motoConfigView.RightTextBox.Visibility = System.Windows.Visibility.Visible;
            }

            // All four boxes are always filled, visible or not. The mapping is top to Condition_1,
            // bottom to Condition_2, right to Condition_3 and left to Condition_4, matching the
            // four TextChanged handlers.
            MotoSoundState motoState = sound_project.MotoSound_State[motoSoundView.CurrentItem.Key];
            this.motoConfigView.TopTextBox.Text = motoState.Condition_1.ToString();
            this.motoConfigView.BottomTextBox.Text = motoState.Condition_2.ToString();
            this.motoConfigView.RightTextBox.Text = motoState.Condition_3.ToString();
            this.motoConfigView.LeftTextBox.Text = motoState.Condition_4.ToString();

            // With no file list every slot shows a blank name and count "0".
            if (sound_project.SoundFiles == null)
            {
                this.motoConfigView.item0.Content = "";
                this.motoConfigView.item1.Content = "";
                this.motoConfigView.item2.Content = "";
                this.motoConfigView.item3.Content = "";
                this.motoConfigView.item4.Content = "";
                this.motoConfigView.item5.Content = "";
                this.motoConfigView.item6.Content = "";
                this.motoConfigView.item7.Content = "";

                this.motoConfigView.SoundCountView0.CountTextBox.Text = "0";
                this.motoConfigView.SoundCountView1.CountTextBox.Text = "0";
                this.motoConfigView.SoundCountView2.CountTextBox.Text = "0";
                this.motoConfigView.SoundCountView3.CountTextBox.Text = "0";
                this.motoConfigView.SoundCountView4.CountTextBox.Text = "0";
                this.motoConfigView.SoundCountView5.CountTextBox.Text = "0";
                this.motoConfigView.SoundCountView6.CountTextBox.Text = "0";
                this.motoConfigView.SoundCountView7.CountTextBox.Text = "0";
            }
            else
            {
                // Each slot id is resolved by id; an empty slot (255) or an id no longer in
                // SoundFiles gives null, and the slot then shows blank with count "0".
                Sound_File file0 = containsSoundFileID(motoState.File_0);
                Sound_File file1 = containsSoundFileID(motoState.File_1);
                Sound_File file2 = containsSoundFileID(motoState.File_2);
                Sound_File file3 = containsSoundFileID(motoState.File_3);
                Sound_File file4 = containsSoundFileID(motoState.File_4);
                Sound_File file5 = containsSoundFileID(motoState.File_5);
                Sound_File file6 = containsSoundFileID(motoState.File_6);
                Sound_File file7 = containsSoundFileID(motoState.File_7);

                if (file0 == null)
                {
                    this.motoConfigView.item0.Content = "";
                    this.motoConfigView.SoundCountView0.CountTextBox.Text = "0";
                }
                else
                {
                    // A found file shows its name and count "1"; this method writes only "0" or
                    // "1" into the count boxes.
                    this.motoConfigView.item0.Content = file0.File_Name;
                    this.motoConfigView.SoundCountView0.CountTextBox.Text = "1";
                }

                if (file1 == null)
                {
                    this.motoConfigView.item1.Content = "";
                    this.motoConfigView.SoundCountView1.CountTextBox.Text = "0";
                }
                else
                {
                    this.motoConfigView.item1.Content = file1.File_Name;
                    this.motoConfigView.SoundCountView1.CountTextBox.Text = "1";
                }

                if (file2 == null)
                {
                    this.motoConfigView.item2.Content = "";
                    this.motoConfigView.SoundCountView2.CountTextBox.Text = "0";
                }
                else
                {
                    this.motoConfigView.item2.Content = file2.File_Name;
                    this.motoConfigView.SoundCountView2.CountTextBox.Text = "1";
                }

                if (file3 == null)
                {
                    this.motoConfigView.item3.Content = "";
                    this.motoConfigView.SoundCountView3.CountTextBox.Text = "0";
                }
                else
                {
                    this.motoConfigView.item3.Content = file3.File_Name;
                    this.motoConfigView.SoundCountView3.CountTextBox.Text = "1";
                }

                if (file4 == null)
                {
                    this.motoConfigView.item4.Content = "";
                    this.motoConfigView.SoundCountView4.CountTextBox.Text = "0";
                }
                else
                {
                    this.motoConfigView.item4.Content = file4.File_Name;
                    this.motoConfigView.SoundCountView4.CountTextBox.Text = "1";
                }

                if (file5 == null)
                {
                    this.motoConfigView.item5.Content = "";
                    this.motoConfigView.SoundCountView5.CountTextBox.Text = "0";
                }
                else
                {
                    this.motoConfigView.item5.Content = file5.File_Name;
                    this.motoConfigView.SoundCountView5.CountTextBox.Text = "1";
                }

                if (file6 == null)
                {
                    this.motoConfigView.item6.Content = "";
                    this.motoConfigView.SoundCountView6.CountTextBox.Text = "0";
                }
                else
                {
                    this.motoConfigView.item6.Content = file6.File_Name;
                    this.motoConfigView.SoundCountView6.CountTextBox.Text = "1";
                }

                if (file7 == null)
                {
                    this.motoConfigView.item7.Content = "";
                    this.motoConfigView.SoundCountView7.CountTextBox.Text = "0";
                }
                else
                {
                    this.motoConfigView.item7.Content = file7.File_Name;
                    this.motoConfigView.SoundCountView7.CountTextBox.Text = "1";
                }
            }
        }

        /// <summary>
        /// Fills the mid panel for the current transition, still taken from motoSoundView. The
        /// label uses the same resource keys as the moto panel.
        /// </summary>
        private void ReloadMidConfigView()
        {
            this.midConfigView.NameLabel.Text = motoSoundView.CurrentItem.Text + (this.TryFindResource("状态")) + (this.TryFindResource("音效配置"));
            
            // Here the MidSound_State entry is read only when a file list exists; with none, every
            // slot is blanked without touching the project.
            if (sound_project.SoundFiles == null) 
            {
                this.midConfigView.item0.Content = "";
                this.midConfigView.item1.Content = "";
                this.midConfigView.item2.Content = "";
                this.midConfigView.item3.Content = "";
                this.midConfigView.item4.Content = "";
                this.midConfigView.item5.Content = "";
                this.midConfigView.item6.Content = "";
                this.midConfigView.item7.Content = "";

                this.midConfigView.SoundCountView0.CountTextBox.Text = "0";
                this.midConfigView.SoundCountView1.CountTextBox.Text = "0";
                this.midConfigView.SoundCountView2.CountTextBox.Text = "0";
                this.midConfigView.SoundCountView3.CountTextBox.Text = "0";
                this.midConfigView.SoundCountView4.CountTextBox.Text = "0";
                this.midConfigView.SoundCountView5.CountTextBox.Text = "0";
                this.midConfigView.SoundCountView6.CountTextBox.Text = "0";
                this.midConfigView.SoundCountView7.CountTextBox.Text = "0";
            }
            else 
            {
                // Slot resolution follows reloadMotoConfigView: null means blank and "0", a found
                // file its name and "1".
                MidSoundState motoState = sound_project.MidSound_State[motoSoundView.CurrentItem.Key];
                Sound_File file0 = containsSoundFileID(motoState.File_0);
                Sound_File file1 = containsSoundFileID(motoState.File_1);
                Sound_File file2 = containsSoundFileID(motoState.File_2);
                Sound_File file3 = containsSoundFileID(motoState.File_3);
                Sound_File file4 = containsSoundFileID(motoState.File_4);
                Sound_File file5 = containsSoundFileID(motoState.File_5);
                Sound_File file6 = containsSoundFileID(motoState.File_6);
                Sound_File file7 = containsSoundFileID(motoState.File_7);

                if (file0 == null)
                {
                    this.midConfigView.item0.Content = "";
                    this.midConfigView.SoundCountView0.CountTextBox.Text = "0";
                }
                else
                {
                    this.midConfigView.item0.Content = file0.File_Name;
                    this.midConfigView.SoundCountView0.CountTextBox.Text = "1";
                }

                if (file1 == null)
                {
                    this.midConfigView.item1.Content = "";
                    this.midConfigView.SoundCountView1.CountTextBox.Text = "0";
                }
                else
                {
                    this.midConfigView.item1.Content = file1.File_Name;
                    this.midConfigView.SoundCountView1.CountTextBox.Text = "1";
                }

                if (file2 == null)
                {
                    this.midConfigView.item2.Content = "";
                    this.midConfigView.SoundCountView2.CountTextBox.Text = "0";
                }
                else
                {
                    this.midConfigView.item2.Content = file2.File_Name;
                    this.midConfigView.SoundCountView2.CountTextBox.Text = "1";
                }

                if (file3 == null)
                {
                    this.midConfigView.item3.Content = "";
                    this.midConfigView.SoundCountView3.CountTextBox.Text = "0";
                }
                else
                {
                    this.midConfigView.item3.Content = file3.File_Name;
                    this.midConfigView.SoundCountView3.CountTextBox.Text = "1";
                }

                if (file4 == null)
                {
                    this.midConfigView.item4.Content = "";
                    this.midConfigView.SoundCountView4.CountTextBox.Text = "0";
                }
                else
                {
                    this.midConfigView.item4.Content = file4.File_Name;
                    this.midConfigView.SoundCountView4.CountTextBox.Text = "1";
                }

                if (file5 == null)
                {
                    this.midConfigView.item5.Content = "";
                    this.midConfigView.SoundCountView5.CountTextBox.Text = "0";
                }
                else
                {
                    this.midConfigView.item5.Content = file5.File_Name;
                    this.midConfigView.SoundCountView5.CountTextBox.Text = "1";
                }

                if (file6 == null)
                {
                    this.midConfigView.item6.Content = "";
                    this.midConfigView.SoundCountView6.CountTextBox.Text = "0";
                }
                else
                {
                    this.midConfigView.item6.Content = file6.File_Name;
                    this.midConfigView.SoundCountView6.CountTextBox.Text = "1";
                }

                if (file7 == null)
                {
                    this.midConfigView.item7.Content = "";
                    this.midConfigView.SoundCountView7.CountTextBox.Text = "0";
                }
                else
                {
                    this.midConfigView.item7.Content = file7.File_Name;
                    this.midConfigView.SoundCountView7.CountTextBox.Text = "1";
                }
            }
        }

        /// <summary>
        /// Expands parallel lists of names and repeat counts into one sequence for a single
        /// WavePlayer. Example: names ["a", "b"] with counts [2, 1] plays a, a, b. Names not in
        /// SoundFiles are skipped with their counts. countList is read at the same index, so a
        /// shorter countList throws ArgumentOutOfRangeException. A count of zero or less adds
        /// nothing.
        /// </summary>
        private void SectionPlayEvent(IList<string> nameList, IList<int> countList)
        {
            IList<Sound_File> list = new List<Sound_File>();

            for (int i = 0; i < nameList.Count; i++) 
            {
                string name = nameList[i];
                Sound_File file = containsSoundFile(name);
                if (file != null)
                {
                    int count = countList[i];
                    for (int j = 0; j < count; j++)
                    {
                        list.Add(file);
                    }
                }
            }
            // With nothing to play, the player field keeps its previous value.
            if (list.Count > 0)
            {
                // The new player replaces the field, so ItemStopEvent acts on this one.
                player = new DorteLor.WavePlayer(list.ToArray());
                player.Play();
            }
        }

        /// <summary>
        /// Ignores its arguments and stops whatever player the field holds; before any play it does
        /// nothing.
        /// </summary>
        private void ItemStopEvent(object data, string msg)
        {
            if (player != null)
            {
                player.Stop();
            }
        }

        /// <summary>
        /// data is cast to string as a file name, so a non-string payload throws
        /// InvalidCastException; an unknown name plays nothing.
        /// </summary>
        private void ItemPlayEvent(object data, string msg)
        {
            Sound_File file = containsSoundFile((string)data);
            if (file != null)
            {
                player = new DorteLor.WavePlayer(file);
                player.Play();
            }
        }

        /// <summary>
        /// Clears one slot of the current state by writing 255; the file stays in the project. An
        /// index outside 0 to 7 changes nothing here, unlike updateMotoSoundDataFromIndex, which
        /// sends such an index to File_7. The tree flags and panel are reloaded afterwards.
        /// </summary>
        private void MotoConfigView_DeleteEvent(int index)
        {
            MotoSoundState motoState = sound_project.MotoSound_State[motoSoundView.CurrentItem.Key];
            if (index == 0)
            {
                motoState.File_0 = 255;
            }
            else if (index == 1)
            {
                motoState.File_1 = 255;
            }
            else if (index == 2)
            {
                motoState.File_2 = 255;
            }
            else if (index == 3)
            {
                motoState.File_3 = 255;
            }
            else if (index == 4)
            {
                motoState.File_4 = 255;
            }
            else if (index == 5)
            {
                motoState.File_5 = 255;
            }
            else if (index == 6)
            {
                motoState.File_6 = 255;
            }
            else if (index == 7)
            {
                motoState.File_7 = 255;
            }
            reloadMotoSoundView();
            reloadMotoConfigView();
        }

        /// <summary>
        /// Wraps the reused panel for the item kind in a new Frame and then reloads it, so the
        /// panel always shows the entry for the item now selected.
        /// </summary>
        private void motoSoundView_ItemClick(object sender, EventArgs e)
        {
            if (motoSoundView.CurrentItem is DXState)
            {
                configContent.Content = new Frame { Content = motoConfigView };
                reloadMotoConfigView();
            }
            else
            {
                configContent.Content = new Frame { Content = midConfigView };
                ReloadMidConfigView();
            }
        }

        /// <summary>
        /// Right box to Condition_3. Convert.ToByte on the object parses a string: "12" gives 12,
        /// null gives 0, "300" throws OverflowException and "" throws FormatException. The same
        /// holds for the other three condition handlers.
        /// </summary>
        private void MotoConfigView_RightTextChangedEvent(object data, string msg)
        {
            MotoSoundState state = sound_project.MotoSound_State[motoSoundView.CurrentItem.Key];
            state.Condition_3 = Convert.ToByte(data);
        }

        /// <summary>
        /// Bottom box to Condition_2, with the same conversion rules.
        /// </summary>
        private void MotoConfigView_BottomTextChangedEvent(object data, string msg)
        {
            MotoSoundState state = sound_project.MotoSound_State[motoSoundView.CurrentItem.Key];
            state.Condition_2 = Convert.ToByte(data);
        }

        /// <summary>
        /// Left box to Condition_4, with the same conversion rules.
        /// </summary>
        private void MotoConfigView_LeftTextChangedEvent(object data, string msg)
        {
            MotoSoundState state = sound_project.MotoSound_State[motoSoundView.CurrentItem.Key];
            state.Condition_4 = Convert.ToByte(data);
        }

        /// <summary>
        /// Top box to Condition_1, with the same conversion rules.
        /// </summary>
        private void MotoConfigView_TopTextChangedEvent(object data, string msg)
        {
            MotoSoundState state = sound_project.MotoSound_State[motoSoundView.CurrentItem.Key];
            state.Condition_1 = Convert.ToByte(data);
        }

        /// <summary>
        /// Clears one transition slot by writing 255, ignoring indexes outside 0 to 7, then reloads
        /// the tree flags and the mid panel.
        /// </summary>
        private void MidConfigView_DeleteEvent(int index)
        {
            MidSoundState motoState = sound_project.MidSound_State[motoSoundView.CurrentItem.Key];
            if (index == 0)
            {
                motoState.File_0 = 255;
            }
            else if (index == 1)
            {
                motoState.File_1 = 255;
            }
            else if (index == 2)
            {
                motoState.File_2 = 255;
            }
            else if (index == 3)
            {
                motoState.File_3 = 255;
            }
            else if (index == 4)
            {
                motoState.File_4 = 255;
            }
            else if (index == 5)
            {
                motoState.File_5 = 255;
            }
            else if (index == 6)
            {
                motoState.File_6 = 255;
            }
            else if (index == 7)
            {
                motoState.File_7 = 255;
            }
            reloadMotoSoundView();
            ReloadMidConfigView();
        }

        /// <summary>
        /// Sets IsFull for the user tree: true when any of the three slots differs from 255. Plain
        /// items read User_Sound, while the three input items are checked one by one against
        /// User_InputHall under their own keys.
        /// </summary>
        private void ReloadUserSoundView()
        {
            foreach (DXState state in this.userSoundView.stateItems.Values)
            {
                UserSound motoState = sound_project.User_Sound[state.Key];
                if (motoState.File_0 != 255 || motoState.File_1 != 255 || motoState.File_2 != 255)
                {
                    state.IsFull = true;
                }
                else
                {
                    state.IsFull = false;
                }
            }

            UserInputHall input1State = sound_project.User_InputHall[userSoundView.input1Item.Key];
            if (input1State.File_0 != 255 || input1State.File_1 != 255 || input1State.File_2 != 255)
            {
                userSoundView.input1Item.IsFull = true;
            }
            else
            {
                userSoundView.input1Item.IsFull = false;
            }

            UserInputHall input2State = sound_project.User_InputHall[userSoundView.input2Item.Key];
            if (input2State.File_0 != 255 || input2State.File_1 != 255 || input2State.File_2 != 255)
            {
                userSoundView.input2Item.IsFull = true;
            }
            else
            {
                userSoundView.input2Item.IsFull = false;
            }

            UserInputHall input3State = sound_project.User_InputHall[userSoundView.input3Item.Key];
            if (input3State.File_0 != 255 || input3State.File_1 != 255 || input3State.File_2 != 255)
            {
                userSoundView.input3Item.IsFull = true;
            }
            else
            {
                userSoundView.input3Item.IsFull = false;
            }
        }

        /// <summary>
        /// Stores the selected icon index as User_Label; ReloadUserConfigView writes it back to
        /// soundIconBox.SelectedIndex. Convert.ToByte throws OverflowException for -1 or any value
        /// above 255.
        /// </summary>
        private void UserConfigView_soundIconEvent(int index)
        {
            UserSound userSound = sound_project.User_Sound[userSoundView.CurrentItem.Key];
            if (userSound != null)
            {
                userSound.User_Label = Convert.ToByte(index);
            }
        }

        /// <summary>
        /// Stores the selected type index as User_Type, with the same byte range as the icon
        /// handler.
        /// </summary>
        private void UserConfigView_soundTypeEvent(int index)
        {
            UserSound userSound = sound_project.User_Sound[userSoundView.CurrentItem.Key];
            if (userSound != null)
            {
                userSound.User_Type = Convert.ToByte(index);
            }
        }

        /// <summary>
        /// A non-string payload makes the as cast yield null, which is then stored as the name.
        /// </summary>
        private void UserConfigView_functionChangedEvent(object data, string msg)
        {
            UserSound userSound = sound_project.User_Sound[userSoundView.CurrentItem.Key];
            if (userSound != null)
            {
                userSound.Name = data as string;
            }
        }

        /// <summary>
        /// Volume text is converted with Convert.ToByte, so values must be 0 to 255.
        /// </summary>
        private void UserConfigView_volumeChangedEvent(object data, string msg)
        {
            UserSound userSound = sound_project.User_Sound[userSoundView.CurrentItem.Key];
            if (userSound != null)
            {
                userSound.User_Volume = Convert.ToByte(data);
            }
        }

        /// <summary>
        /// Clears one of the three slots of a plain user item by writing 255; other indexes change
        /// nothing. Then the tree flags and panel are reloaded.
        /// </summary>
        private void UserConfigView_DeleteEvent(int index)
        {
            UserSound motoState = sound_project.User_Sound[userSoundView.CurrentItem.Key];
            if (index == 0)
            {
                motoState.File_0 = 255;
            }
            else if (index == 1)
            {
                motoState.File_1 = 255;
            }
            else if (index == 2)
            {
                motoState.File_2 = 255;
            }
            ReloadUserSoundView();
            ReloadUserConfigView();
        }

        /// <summary>
        /// Fills the user panel for the current plain item. The label is set before the null check,
        /// so it changes even when there is no entry and the rest is skipped.
        /// </summary>
        private void ReloadUserConfigView()
        {
            userConfigView.NameLabel.Text = userSoundView.CurrentItem.Text + (this.TryFindResource("状态")) + (this.TryFindResource("音效配置"));

            UserSound userState = sound_project.User_Sound[userSoundView.CurrentItem.Key];
            if (userState == null)
            {
                return;
            }
            userConfigView.soundVolumeView.CountTextBox.Text = userState.User_Volume.ToString();
            userConfigView.functionNameBox.Text = userState.Name;
            // The stored bytes become combo box selections directly, so User_Type 2 selects the
            // third entry.
            userConfigView.soundTypeBox.SelectedIndex = userState.User_Type;
            userConfigView.soundIconBox.SelectedIndex = userState.User_Label;
            // Slot resolution is the same as the other panels, over three slots.
            if (sound_project.SoundFiles == null)
            {
                userConfigView.item0.Content = "";
                userConfigView.item1.Content = "";
                userConfigView.item2.Content = "";

                userConfigView.SoundCountView0.CountTextBox.Text = "0";
                userConfigView.SoundCountView1.CountTextBox.Text = "0";
                userConfigView.SoundCountView2.CountTextBox.Text = "0";
            }
            else
            {
                Sound_File file0 = containsSoundFileID(userState.File_0);
                Sound_File file1 = containsSoundFileID(userState.File_1);
                Sound_File file2 = containsSoundFileID(userState.File_2);

                if (file0 == null)
                {
                    userConfigView.item0.Content = "";
                    userConfigView.SoundCountView0.CountTextBox.Text = "0";
                }
                else
                {
                    userConfigView.item0.Content = file0.File_Name;
                    userConfigView.SoundCountView0.CountTextBox.Text = "1";
                }

                if (file1 == null)
                {
                    userConfigView.item1.Content = "";
                    userConfigView.SoundCountView1.CountTextBox.Text = "0";
                }
                else
                {
                    userConfigView.item1.Content = file1.File_Name;
                    userConfigView.SoundCountView1.CountTextBox.Text = "1";
                }

                if (file2 == null)
                {
                    userConfigView.item2.Content = "";
                    userConfigView.SoundCountView2.CountTextBox.Text = "0";
                }
                else
                {
                    userConfigView.item2.Content = file2.File_Name;
                    userConfigView.SoundCountView2.CountTextBox.Text = "1";
                }
            }
        }

        /// <summary>
        /// Fills the first empty of three slots. Input items go to User_InputHall, all other items
        /// to User_Sound. When all three slots are set, nothing changes.
        /// </summary>
        private void UpdateUserSoundData(UInt16 File_ID)
        {
            if (userSoundView.CurrentItem == userSoundView.input1Item || userSoundView.CurrentItem == userSoundView.input2Item || userSoundView.CurrentItem == userSoundView.input3Item)
            {
                UserInputHall state = sound_project.User_InputHall[userSoundView.CurrentItem.Key];
                if (Convert.ToInt16(state.File_0) == 255)
                {
                    state.File_0 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_1) == 255)
                {
                    state.File_1 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_2) == 255)
                {
                    state.File_2 = Convert.ToByte(File_ID);
                }
            }
            else 
            {
                UserSound state = sound_project.User_Sound[userSoundView.CurrentItem.Key];
                if (Convert.ToInt16(state.File_0) == 255)
                {
                    state.File_0 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_1) == 255)
                {
                    state.File_1 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_2) == 255)
                {
                    state.File_2 = Convert.ToByte(File_ID);
                }
            }
        }

        /// <summary>
        /// Writes into a chosen slot, overwriting it; index 0 and 1 map directly and any other
        /// value writes File_2.
        /// </summary>
        private void UpdateUserSoundDataFromIndex(UInt16 File_ID, int index)
        {
            if (userSoundView.CurrentItem == userSoundView.input1Item || userSoundView.CurrentItem == userSoundView.input2Item || userSoundView.CurrentItem == userSoundView.input3Item)
            {
                UserInputHall userInputSound = sound_project.User_InputHall[userSoundView.CurrentItem.Key];
                if (index == 0)
                {
                    userInputSound.File_0 = Convert.ToByte(File_ID);
                }
                else if (index == 1)
                {
                    userInputSound.File_1 = Convert.ToByte(File_ID);
                }
                else
                {
                    userInputSound.File_2 = Convert.ToByte(File_ID);
                }
            }
            else 
            {
                UserSound userSound = sound_project.User_Sound[userSoundView.CurrentItem.Key];
                if (index == 0)
                {
                    userSound.File_0 = Convert.ToByte(File_ID);
                }
                else if (index == 1)
                {
                    userSound.File_1 = Convert.ToByte(File_ID);
                }
                else
                {
                    userSound.File_2 = Convert.ToByte(File_ID);
                }
            }
        }

        /// <summary>
        /// Same drop pattern as the moto tree: an existing name fills the first empty slot, new
        /// paths are added first and their returned id is parsed with Convert.ToByte, then the user
        /// tree and matching panel are refreshed.
        /// </summary>
        private void userSoundView_DragEvent(object data, string msg)
        {
            if (data is String)
            {
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    UpdateUserSoundData(file.File_ID);
                    ReloadUserSoundView();
                    userSoundView_ItemClick(null, null);
                }
            }
            else if (data is String[])
            {
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string index = sound_project.AddSoundFile(filePath);
                if (index.Length > 0)
                {
                    reloadSoundListView();
                    UpdateUserSoundData(Convert.ToByte(index));
                    ReloadUserSoundView();
                    userSoundView_ItemClick(null, null);
                }
            }
        }

        /// <summary>
        /// A drop on a user panel slot replaces that slot's id, following the moto panel's order of
        /// steps.
        /// </summary>
        private void UserConfigView_DragEvent(object data, int index)
        {
            if (data is String)
            {
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    UpdateUserSoundDataFromIndex(file.File_ID, index);
                    ReloadUserSoundView();
                    ReloadUserConfigView();
                }
            }
            else if (data is String[])
            {
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string fileIndex = sound_project.AddSoundFile(filePath);
                if (fileIndex.Length > 0)
                {
                    reloadSoundListView();
                    UpdateUserSoundDataFromIndex(Convert.ToByte(fileIndex), index);
                    ReloadUserSoundView();
                    ReloadUserConfigView();
                }
            }
        }

        /// <summary>
        /// The input panel is shown only for an input item, so the shared updater writes to
        /// User_InputHall here.
        /// </summary>
        private void InputConfigView_DragEvent(object data, int index)
        {
            if (data is String)
            {
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    UpdateUserSoundDataFromIndex(file.File_ID, index);
                    ReloadUserSoundView();
                    ReloadInputConfigView();
                }
            }
            else if (data is String[])
            {
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string fileIndex = sound_project.AddSoundFile(filePath);
                if (fileIndex.Length > 0)
                {
                    reloadSoundListView();
                    UpdateUserSoundDataFromIndex(Convert.ToByte(fileIndex), index);
                    ReloadUserSoundView();
                    ReloadInputConfigView();
                }
            }
        }

        /// <summary>
        /// Input items get the input panel; every other item gets the user panel, each reloaded
        /// right after being placed.
        /// </summary>
        private void userSoundView_ItemClick(object sender, EventArgs e)
        {
            if (userSoundView.CurrentItem == userSoundView.input1Item || userSoundView.CurrentItem == userSoundView.input2Item || userSoundView.CurrentItem == userSoundView.input3Item)
            {
                configContent.Content = new Frame { Content = inputConfigView };
                ReloadInputConfigView();
            }
            else 
            {
                configContent.Content = new Frame { Content = userConfigView };
                ReloadUserConfigView();
            }
        }

        /// <summary>
        /// Fills the input panel for the current input item; as in ReloadUserConfigView, the label
        /// is set before the null check.
        /// </summary>
        private void ReloadInputConfigView()
        {
            inputConfigView.NameLabel.Text = userSoundView.CurrentItem.Text + (this.TryFindResource("状态")) + (this.TryFindResource("音效配置"));
            UserInputHall userInputSound = sound_project.User_InputHall[userSoundView.CurrentItem.Key];
            if (userInputSound == null)
            {
                return;
            }
            inputConfigView.soundVolumeView.CountTextBox.Text = userInputSound.User_Volume.ToString();

            inputConfigView.soundTypeBox.SelectedIndex = userInputSound.User_Type;
            // Reverse is a bool and goes straight into the checkbox;
            // InputConfigView_reverseChangedEvent writes it back.
            inputConfigView.reverseCheckBox.IsChecked = userInputSound.Reverse;

            if (sound_project.SoundFiles == null)
            {
                inputConfigView.item0.Content = "";
                inputConfigView.item1.Content = "";
                inputConfigView.item2.Content = "";

                inputConfigView.SoundCountView0.CountTextBox.Text = "0";
                inputConfigView.SoundCountView1.CountTextBox.Text = "0";
                inputConfigView.SoundCountView2.CountTextBox.Text = "0";
            }
            else
            {
                Sound_File file0 = containsSoundFileID(userInputSound.File_0);
                Sound_File file1 = containsSoundFileID(userInputSound.File_1);
                Sound_File file2 = containsSoundFileID(userInputSound.File_2);

                if (file0 == null)
                {
                    inputConfigView.item0.Content = "";
                    inputConfigView.SoundCountView0.CountTextBox.Text = "0";
                }
                else
                {
                    inputConfigView.item0.Content = file0.File_Name;
                    inputConfigView.SoundCountView0.CountTextBox.Text = "1";
                }

                if (file1 == null)
                {
                    inputConfigView.item1.Content = "";
                    inputConfigView.SoundCountView1.CountTextBox.Text = "0";
                }
                else
                {
                    inputConfigView.item1.Content = file1.File_Name;
                    inputConfigView.SoundCountView1.CountTextBox.Text = "1";
                }

                if (file2 == null)
                {
                    inputConfigView.item2.Content = "";
                    inputConfigView.SoundCountView2.CountTextBox.Text = "0";
                }
                else
                {
                    inputConfigView.item2.Content = file2.File_Name;
                    inputConfigView.SoundCountView2.CountTextBox.Text = "1";
                }
            }
        }

        /// <summary>
        /// Volume is stored as a byte, 0 to 255, on the current input item.
        /// </summary>
        private void InputConfigView_volumeChangedEvent(object data, string msg)
        {
            UserInputHall userInputSound = sound_project.User_InputHall[userSoundView.CurrentItem.Key];
            if (userInputSound != null)
            {
                userInputSound.User_Volume = Convert.ToByte(data);
            }
        }

        /// <summary>
        /// The selected type index is stored as a byte; -1 or values above 255 throw
        /// OverflowException.
        /// </summary>
        private void InputConfigView_soundTypeEvent(int index)
        {
            UserInputHall userInputSound = sound_project.User_InputHall[userSoundView.CurrentItem.Key];
            if (userInputSound != null)
            {
                userInputSound.User_Type = Convert.ToByte(index);
            }
        }

        /// <summary>
        /// Clears one of three input slots by writing 255; other indexes change nothing.
        /// </summary>
        private void InputConfigView_DeleteEvent(int index)
        {
            UserInputHall userInputSound = sound_project.User_InputHall[userSoundView.CurrentItem.Key];
            if (index == 0)
            {
                userInputSound.File_0 = 255;
            }
            else if (index == 1)
            {
                userInputSound.File_1 = 255;
            }
            else if (index == 2)
            {
                userInputSound.File_2 = 255;
            }
            ReloadUserSoundView();
            ReloadInputConfigView();
        }

        private void InputConfigView_reverseChangedEvent(bool boolValue)
        {
            UserInputHall userInputSound = sound_project.User_InputHall[userSoundView.CurrentItem.Key];
            if (userInputSound != null)
            {
                userInputSound.Reverse = boolValue;
            }
        }

        /// <summary>
        /// Only BreakItem gets the brake panel; every other random item gets the random panel.
        /// </summary>
        private void randomSoundView_ItemClick(object sender, EventArgs e)
        {
            if (randomSoundView.CurrentItem == randomSoundView.BreakItem)
            {
                configContent.Content = new Frame { Content = breakConfigView };
                ReloadBreakConfigView();
            }
            else 
            {
                configContent.Content = new Frame { Content = randomConfigView };
                ReloadRandomConfigView();
            }
        }

        /// <summary>
        /// The brake values come from project-level fields, so they stay the same whichever random
        /// item was selected before.
        /// </summary>
        private void ReloadBreakConfigView()
        {
            breakConfigView.NameLabel.Text = (this.TryFindResource("刹车")as string) + (this.TryFindResource("音效配置"));

            breakConfigView.soundVolumeView.CountTextBox.Text = sound_project.Break_Volume.ToString();
            breakConfigView.soundMinimumView.CountTextBox.Text = sound_project.Break_Start.ToString();
            breakConfigView.soundEndView.CountTextBox.Text = sound_project.Break_End.ToString();

            if (sound_project.SoundFiles == null)
            {
                breakConfigView.item0.Content = "";
                breakConfigView.item1.Content = "";
                breakConfigView.item2.Content = "";

                breakConfigView.SoundCountView0.CountTextBox.Text = "0";
                breakConfigView.SoundCountView1.CountTextBox.Text = "0";
                breakConfigView.SoundCountView2.CountTextBox.Text = "0";
            }
            else
            {
                // Brake slot ids are resolved like any other slot: blank with "0" when not found,
                // name with "1" when found.
                Sound_File file0 = containsSoundFileID(sound_project.Break_Sound_File_0);
                Sound_File file1 = containsSoundFileID(sound_project.Break_Sound_File_1);
                Sound_File file2 = containsSoundFileID(sound_project.Break_Sound_File_2);

                if (file0 == null)
                {
                    breakConfigView.item0.Content = "";
                    breakConfigView.SoundCountView0.CountTextBox.Text = "0";
                }
                else
                {
                    breakConfigView.item0.Content = file0.File_Name;
                    breakConfigView.SoundCountView0.CountTextBox.Text = "1";
                }

                if (file1 == null)
                {
                    breakConfigView.item1.Content = "";
                    breakConfigView.SoundCountView1.CountTextBox.Text = "0";
                }
                else
                {
                    breakConfigView.item1.Content = file1.File_Name;
                    breakConfigView.SoundCountView1.CountTextBox.Text = "1";
                }

                if (file2 == null)
                {
                    breakConfigView.item2.Content = "";
                    breakConfigView.SoundCountView2.CountTextBox.Text = "0";
                }
                else
                {
                    breakConfigView.item2.Content = file2.File_Name;
                    breakConfigView.SoundCountView2.CountTextBox.Text = "1";
                }
            }
        }

        /// <summary>
        /// The label includes the item's key. Unlike the user panel, the Random_Sound entry is used
        /// without a null check.
        /// </summary>
        private void ReloadRandomConfigView()
        {
            randomConfigView.NameLabel.Text = (this.TryFindResource("随机音效") as string) + randomSoundView.CurrentItem.Key + (this.TryFindResource("音效配置"));
            RandomSound randomState = sound_project.Random_Sound[randomSoundView.CurrentItem.Key];
            randomConfigView.soundLoopView.CountTextBox.Text = randomState.Random_loop_Count.ToString();
            randomConfigView.soundVolumeView.CountTextBox.Text = randomState.Random_Sound_Volume.ToString();

            if (sound_project.SoundFiles == null)
            {
                randomConfigView.item0.Content = "";
                randomConfigView.item1.Content = "";
                randomConfigView.item2.Content = "";

                randomConfigView.SoundCountView0.CountTextBox.Text = "0";
                randomConfigView.SoundCountView1.CountTextBox.Text = "0";
                randomConfigView.SoundCountView2.CountTextBox.Text = "0";
            }
            else
            {
                Sound_File file0 = containsSoundFileID(randomState.File_0);
                Sound_File file1 = containsSoundFileID(randomState.File_1);
                Sound_File file2 = containsSoundFileID(randomState.File_2);

                if (file0 == null)
                {
                    randomConfigView.item0.Content = "";
                    randomConfigView.SoundCountView0.CountTextBox.Text = "0";
                }
                else
                {
                    randomConfigView.item0.Content = file0.File_Name;
                    randomConfigView.SoundCountView0.CountTextBox.Text = "1";
                }

                if (file1 == null)
                {
                    randomConfigView.item1.Content = "";
                    randomConfigView.SoundCountView1.CountTextBox.Text = "0";
                }
                else
                {
                    randomConfigView.item1.Content = file1.File_Name;
                    randomConfigView.SoundCountView1.CountTextBox.Text = "1";
                }

                if (file2 == null)
                {
                    randomConfigView.item2.Content = "";
                    randomConfigView.SoundCountView2.CountTextBox.Text = "0";
                }
                else
                {
                    randomConfigView.item2.Content = file2.File_Name;
                    randomConfigView.SoundCountView2.CountTextBox.Text = "1";
                }
            }
        }

        /// <summary>
        /// IsFull is true for a random item when any of its three slots differs from 255.
        /// </summary>
        private void ReloadRandomSoundView()
        {
            foreach (DXState state in this.randomSoundView.stateItems.Values)
            {
                RandomSound motoState = sound_project.Random_Sound[state.Key];
                if (motoState.File_0 != 255 || motoState.File_1 != 255 || motoState.File_2 != 255)
                {
                    state.IsFull = true;
                }
                else
                {
                    state.IsFull = false;
                }
            }

            // The brake item's flag comes from the three project-level brake slots.
            if (sound_project.Break_Sound_File_0 != 255 || sound_project.Break_Sound_File_1 != 255 || sound_project.Break_Sound_File_2 != 255)
            {
                randomSoundView.BreakItem.IsFull = true;
            }
            else
            {
                randomSoundView.BreakItem.IsFull = false;
            }
        }

        /// <summary>
        /// Fills the first empty of three slots: on the project's brake fields for BreakItem,
        /// otherwise on the current Random_Sound entry. A full item is left unchanged.
        /// </summary>
        private void UpdateRandomSoundData(UInt16 File_ID)
        {
            if (randomSoundView.CurrentItem == randomSoundView.BreakItem)
            {
                if (Convert.ToInt16(sound_project.Break_Sound_File_0) == 255)
                {
                    sound_project.Break_Sound_File_0 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(sound_project.Break_Sound_File_1) == 255)
                {
                    sound_project.Break_Sound_File_1 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(sound_project.Break_Sound_File_2) == 255)
                {
                    sound_project.Break_Sound_File_2 = Convert.ToByte(File_ID);
                }
            }
            else 
            {
                RandomSound state = sound_project.Random_Sound[randomSoundView.CurrentItem.Key];
                if (Convert.ToInt16(state.File_0) == 255)
                {
                    state.File_0 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_1) == 255)
                {
                    state.File_1 = Convert.ToByte(File_ID);
                }
                else if (Convert.ToInt16(state.File_2) == 255)
                {
                    state.File_2 = Convert.ToByte(File_ID);
                }
            }
        }

        /// <summary>
        /// Writes into a chosen slot; index 0 and 1 map directly and any other value writes slot 2,
        /// for both the brake fields and a random entry.
        /// </summary>
        private void UpdateRandomSoundDataFromIndex(UInt16 File_ID, int index)
        {
            if (randomSoundView.CurrentItem == randomSoundView.BreakItem)
            {
                if (index == 0)
                {
                    sound_project.Break_Sound_File_0 = Convert.ToByte(File_ID);
                }
                else if (index == 1)
                {
                    sound_project.Break_Sound_File_1 = Convert.ToByte(File_ID);
                }
                else
                {
                    sound_project.Break_Sound_File_2 = Convert.ToByte(File_ID);
                }
            }
            else 
            {
                RandomSound randomSound = sound_project.Random_Sound[randomSoundView.CurrentItem.Key];
                if (index == 0)
                {
                    randomSound.File_0 = Convert.ToByte(File_ID);
                }
                else if (index == 1)
                {
                    randomSound.File_1 = Convert.ToByte(File_ID);
                }
                else
                {
                    randomSound.File_2 = Convert.ToByte(File_ID);
                }
            }
        }

        /// <summary>
        /// The loop count is stored as a byte, so text must parse to 0 to 255.
        /// </summary>
        private void RandomConfigView_loopChangedEvent(object data, string msg)
        {
            RandomSound randomSound = sound_project.Random_Sound[randomSoundView.CurrentItem.Key];
            if (randomSound != null)
            {
                randomSound.Random_loop_Count = Convert.ToByte(data);
            }
        }

        /// <summary>
        /// Volume is stored as a byte, 0 to 255.
        /// </summary>
        private void RandomConfigView_volumeChangedEvent(object data, string msg)
        {
            RandomSound randomSound = sound_project.Random_Sound[randomSoundView.CurrentItem.Key];
            if (randomSound != null)
            {
                randomSound.Random_Sound_Volume = Convert.ToByte(data);
            }
        }

        /// <summary>
        /// Clears one of three random slots by writing 255; other indexes change nothing.
        /// </summary>
        private void RandomConfigView_DeleteEvent(int index)
        {
            RandomSound randomSound = sound_project.Random_Sound[randomSoundView.CurrentItem.Key];
            if (index == 0)
            {
                randomSound.File_0 = 255;
            }
            else if (index == 1)
            {
                randomSound.File_1 = 255;
            }
            else if (index == 2)
            {
                randomSound.File_2 = 255;
            }
            ReloadRandomSoundView();
            ReloadRandomConfigView();
        }

        /// <summary>
        /// Same drop pattern as the other trees; randomSoundView_ItemClick then shows the brake or
        /// random panel, whichever fits.
        /// </summary>
        private void randomSoundView_DragEvent(object data, string msg)
        {
            if (data is String)
            {
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    UpdateRandomSoundData(file.File_ID);
                    ReloadRandomSoundView();
                    randomSoundView_ItemClick(null, null);
                }
            }
            else if (data is String[])
            {
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string index = sound_project.AddSoundFile(filePath);
                if (index.Length > 0)
                {
                    reloadSoundListView();
                    UpdateRandomSoundData(Convert.ToByte(index));
                    ReloadRandomSoundView();
                    randomSoundView_ItemClick(null, null);
                }
            }
        }

        /// <summary>
        /// A slot drop on the random panel replaces that slot's id, then refreshes the tree and
        /// panel.
        /// </summary>
        private void RandomConfigView_DragEvent(object data, int index)
        {
            if (data is String)
            {
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    UpdateRandomSoundDataFromIndex(file.File_ID, index);
                    ReloadRandomSoundView();
                    ReloadRandomConfigView();
                }
            }
            else if (data is String[])
            {
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string fileIndex = sound_project.AddSoundFile(filePath);
                if (fileIndex.Length > 0)
                {
                    reloadSoundListView();
                    UpdateRandomSoundDataFromIndex(Convert.ToByte(fileIndex), index);
                    ReloadRandomSoundView();
                    ReloadRandomConfigView();
                }
            }
        }

        /// <summary>
        /// Reuses UpdateRandomSoundDataFromIndex; because the current item is BreakItem while this
        /// panel is shown, the write goes to Break_Sound_File_0 to 2.
        /// </summary>
        private void BreakConfigView_DragEvent(object data, int index)
        {
            if (data is String)
            {
                Sound_File file = containsSoundFile((String)data);
                if (file != null)
                {
                    UpdateRandomSoundDataFromIndex(file.File_ID, index);
                    ReloadRandomSoundView();
                    ReloadBreakConfigView();
                }
            }
            else if (data is String[])
            {
                string[] array = (string[])data;
                string filePath = array[0];
                //添加声音文件
                string fileIndex = sound_project.AddSoundFile(filePath);
                if (fileIndex.Length > 0)
                {
                    reloadSoundListView();
                    UpdateRandomSoundDataFromIndex(Convert.ToByte(fileIndex), index);
                    ReloadRandomSoundView();
                    ReloadBreakConfigView();
                }
            }
        }

        /// <summary>
        /// Break_End, Break_Start and Break_Volume are taken from the panel's count views with
        /// Convert.ToByte, so each must be 0 to 255.
        /// </summary>
        private void BreakConfigView_endChangedEvent(object data, string msg)
        {
            sound_project.Break_End = Convert.ToByte(data);
        }

        private void BreakConfigView_minimumChangedEvent(object data, string msg)
        {
            sound_project.Break_Start = Convert.ToByte(data);
        }

        private void BreakConfigView_volumeChangedEvent(object data, string msg)
        {
            sound_project.Break_Volume = Convert.ToByte(data);
        }

        /// <summary>
        /// Clears one brake slot on the project by writing 255; other indexes change nothing.
        /// </summary>
        private void BreakConfigView_DeleteEvent(int index)
        {
            if (index == 0)
            {
                sound_project.Break_Sound_File_0 = 255;
            }
            else if (index == 1)
            {
                sound_project.Break_Sound_File_1 = 255;
            }
            else if (index == 2)
            {
                sound_project.Break_Sound_File_2 = 255;
            }
            ReloadRandomSoundView();
            ReloadBreakConfigView();
        }

        /// <summary>
        /// UInt64.Parse throws ArgumentNullException for a non-string payload, since the as cast
        /// yields null, FormatException for non-digits and OverflowException for negative or too
        /// large values.
        /// </summary>
        private void informationView_SoundIdChangedEvent(object data, string msg)
        {
            string idString = data as string;
            sound_project.Sound_Mac_ID = UInt64.Parse(idString);
        }

        /// <summary>
        /// data.ToString() throws when data is null.
        /// </summary>
        private void informationView_SoundNameChangedEvent(object data, string msg)
        {
            sound_project.Sound_Name = data.ToString();
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; with duplicate names the first file wins,
        /// and null is returned when no list exists or no name matches.
        /// </summary>
        private Sound_File containsSoundFile(String fileName)
        {
            if (sound_project.SoundFiles == null)
            {
                return null;
            }

            for (int i = 0; i < sound_project.SoundFiles.Length; i++)
            {
                DorteLor._80XX.Sound_File file = sound_project.SoundFiles[i];
                if (fileName == file.File_Name)
                {
                    return file;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search for the first file whose File_ID equals the slot byte. Callers treat null
        /// as an empty slot.
        /// </summary>
        private Sound_File containsSoundFileID(Byte fileID)
        {
            if (sound_project.SoundFiles == null)
            {
                return null;
            }

            for (int i = 0; i < sound_project.SoundFiles.Length; i++)
            {
                DorteLor._80XX.Sound_File file = sound_project.SoundFiles[i];
                if (fileID == file.File_ID)
                {
                    return file;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks capacity before adding: (File_Length + SoundDataLength) * 8 is compared with
        /// Flash_Size. Example: 1000 and 3000 give 32000, so a Flash_Size of 30000 rejects the file
        /// with an alert and returns. Only File_Length is cast to int before the sum.
        /// </summary>
        private void addSoundFile(Sound_File soundFile)
        {
            if (((int)soundFile.File_Length + sound_project.SoundDataLength) * 8 > sound_project.Flash_Size)
            {
                DXAlertWindow window = new DXAlertWindow(this.TryFindResource("音效文件过大 超出容量") as string, this.TryFindResource("确认") as string, null);
                window.ShowInTaskbar = false;
                window.Owner = Window.GetWindow(this);
                window.ShowDialog();
                return;
            }

            // A thrown exception shows an alert instead of ending the call, and
            // SoundDataUpdateEvent is raised only after a successful add.
            try 
            {
                sound_project.AddSoundFile(soundFile);
                if (SoundDataUpdateEvent != null)
                {
                    SoundDataUpdateEvent(null, null);
                }
            }
            catch (Exception e)
            {
                // The exception message is used as a resource key; when no resource matches,
                // TryFindResource gives null and the alert gets null text.
                DXAlertWindow window = new DXAlertWindow(this.TryFindResource(e.Message) as string, this.TryFindResource("确认") as string, null);
                window.ShowInTaskbar = false;
                window.Owner = Window.GetWindow(this);
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Lets the user pick several .wav files and adds each by path. SoundDataUpdateEvent is
        /// raised once per file that AddSoundFile accepts, while the list is rebuilt only once
        /// after the loop. A cancelled dialog returns false and leaves the project unchanged.
        /// </summary>
        private void soundListView_OpenSoundFileEvent(object data, string msg)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Filter = (this.TryFindResource("声音项目文件")as string) + "|*.wav";
            if (dialog.ShowDialog() == true)
            {
                for (int j = 0; j < dialog.FileNames.Length; j++)
                {
                    string filePath = dialog.FileNames[j];
                    if (sound_project.AddSoundFile(filePath).Length > 0)
                    {
                        if (SoundDataUpdateEvent != null)
                        {
                            SoundDataUpdateEvent(null, null);
                        }
                    }
                }
                reloadSoundListView();
            }
        }
    }
}
