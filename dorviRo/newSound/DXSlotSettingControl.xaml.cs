/*
 * Edits the Sound_Slot held as DataContext, binding two entries of the shared RandomCV table,
 * found at fixed offsets from Slot_ID, to a volume box and a function button whose click opens
 * DXSelectFunctionWindow on the second entry. Import reads a DXSoundXml file, checks the free
 * sound space, clears the slot, rebuilds its nodes and connectors under new IDs, remaps the XML
 * IDs onto them and then raises ImportAction. Export does the reverse: it copies the slot, every
 * node but its start node, the sound files those nodes use and all connectors with their paths,
 * judgments and actions into a DXSoundXml written to disk. All project data is reached through the
 * static Sound.dataSet.
 */
using dorviRo.View;
using DorteLor;
using DorteLor._53XX;
using DorteLor._80XX;
using DorteLor.Data.Dtos;
using DorteLor.Data.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace dorviRo.newSound;
/// <summary>
/// DXSlotSettingControl.xaml 的交互逻辑
/// </summary>
public partial class DXSlotSettingControl : UserControl
{
    public DXSlotSettingControl()
    {
        InitializeComponent();
    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Returns on a null DataContext; any DataContext that is not a Sound_Slot makes the cast
        // throw.
        Sound_Slot data = (Sound_Slot)this.DataContext;
        if (data == null) return;

        // The same two offsets are used again in the handlers below, so they must change together;
        // for Slot_ID 2 the entries are 317 and 171.
        Random_CV cv_Value = Sound.dataSet.RandomCV[data.Slot_ID + 315];
        Random_CV selectFunAssignment_Value = Sound.dataSet.RandomCV[data.Slot_ID + 169];

        // TwoWay lets edits made in the box flow back into CV_Value of that entry.
        Binding volumeBinding = new Binding("CV_Value")
        {
            Source = cv_Value,
            Mode = BindingMode.TwoWay,
        };
        VolumeNumberUpDown.SetBinding(DXNumberUpDown.ValueProperty, volumeBinding);

        Binding functionBinding = new Binding("CV_Value")
        {
            Source = selectFunAssignment_Value,
            Mode = BindingMode.TwoWay,
        };
        // The button's content shows the raw CV_Value number of the function entry.
        FunctionButton.SetBinding(ToggleButton.ContentProperty, functionBinding);
    }

    private void VolumeNumberUpDown_NumberEditCompletedEvent(object sender, bool result, object data, string msg)
    {
        Sound_Slot data2 = (Sound_Slot)this.DataContext;
        if (data2 == null) return;
        // Writes the committed value straight into the entry the volume binding targets;
        // Convert.ToByte throws if data cannot be converted or lies outside 0 to 255.
        Sound.dataSet.RandomCV[data2.Slot_ID + 315].CV_Value = Convert.ToByte(data);
    }

    private void FunctionButton_Click(object sender, RoutedEventArgs e)
    {
        Sound_Slot data = (Sound_Slot)this.DataContext;
        if (data == null) return;
        DXSelectFunctionWindow window = new DXSelectFunctionWindow();
        var slot_FunctionAssignment = Sound.dataSet.RandomCV[data.Slot_ID + 169];

        window.DataContext = slot_FunctionAssignment;
        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        // ShowDialog blocks until the window closes; the window writes its choice straight into
        // the Random_CV, so nothing is read back here.
        window.ShowDialog();

    }
    /// <summary>
    /// Raised with null arguments, only after an import has run to its end without an exception.
    /// </summary>
    public event EventHandler ImportAction;
    private void ImportButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            FileService fs = new FileService();

            string xmlpath = fs.ShowOpenFileDialog("XML文件|*.xml");
            // Nothing is changed when the dialog returns no path.
            if (string.IsNullOrEmpty(xmlpath)) return;
            DXSoundXml dXSoundXml = fs.ReadXmlToModel<DXSoundXml>(xmlpath);
            // Sums the lengths of only the files not yet in the project; with files of 100 and 200
            // bytes where the second already exists, fl is 100.
            UInt32 fl = 0;
            foreach (var f in dXSoundXml.SoundFiles)
            {
                // Files already in the project are reused below and take no new space.
                if (!Sound.dataSet.SoundFiles.Any(s => s.File_Name == f.FileName)) fl += f.FileLength;
            }
            // Stops before the slot is touched when the new data would not fit.
            if (Sound.dataSet.isSoundFull(fl))
            {
                MessageBox.Show(this.TryFindResource("音效文件过大 超出容量") as string);
                return;
            }
            // Only the first slot in the file is used; an empty Slots list makes First throw,
            // which ends in the parse-error message.
            SlotDto slotDto = dXSoundXml.Slots.First();
            Sound_Slot slot = (Sound_Slot)this.DataContext;
            slot.Slot_Priority = slotDto.SlotPriority;
            slot.Slot_StartNode = slotDto.SlotStartNode;
            slot.Start_Address = slotDto.StartAddress;
            slot.Slot_Name = slotDto.SlotName;
            // Every existing connector and every node except the one with Node_ID 0 are removed
            // before the imported ones are added.
            foreach (var item in slot.Connectors)
            {
                slot.DeleteConnector(item);
            }
            foreach (var item in slot.Nodes)
            {
                if (item.Node_ID != 0)
                {
                    slot.DeleteNode(item);
                }
            }
            // Maps each file ID from the XML to its ID in the project; a repeated FileId in the
            // XML makes Add throw, ending in the parse-error message.
            Dictionary<UInt16, UInt16> soundFil = new Dictionary<ushort, ushort>();
            foreach (var soundFile in dXSoundXml.SoundFiles)
            {
                // A file already in the project under the same name is reused, as AddSoundFile(string)
                // does, so importing the same XML again does not store its sound data twice.
                SoundFileTools same = Sound.dataSet.SoundFiles.FirstOrDefault(s => s.File_Name == soundFile.FileName);
                // Both branches give the ID as text, which is then converted; a value that is not
                // a number from 0 to 65535 throws.
                string id = same != null ? same.File_ID.ToString() : Sound.dataSet.AddSoundFile(soundFile.FileName, soundFile.FileLength, soundFile.FileData, soundFile.StartAddress, soundFile.FileFlag);
                soundFil.Add(soundFile.FileId, Convert.ToUInt16(id));
            }

            // Holds the new nodes in the same order as dXSoundXml.Nodes, so index j in one list
            // matches index j in the other during the remapping below.
            List<Sound_Node> tNodes = new List<Sound_Node>();
            foreach (var node in dXSoundXml.Nodes)
            {
                Sound_Node node1 = slot.AddNode();
                node1.Node_Name = node.NodeName;
                node1.Start_Address = node.StartAddress;
                // A node whose FileId has no entry in the map keeps the File_ID that AddNode gave
                // it.
                if (soundFil.TryGetValue(node.FileId, out UInt16 fileID))
                {
                    node1.File_ID = fileID;
                }
                node1.Node_Config = node.NodeConfig;
                node1.Repeat_Amount = node.RepeatAmount;
                node1.Sound_Volume = node.SoundVolume;
                node1.Node_X = node.NodeX;
                node1.Node_Y = node.NodeY;
                node1.Node_W = node.NodeW;
                node1.Node_H = node.NodeH;
                node1.Node_Type = node.NodeType;
                tNodes.Add(node1);
            }
            // Keyed by the XML ConnectorId as text so that paths, judgments and actions can find
            // their connector; a repeated ConnectorId makes Add throw.
            Dictionary<string, Sound_Connector> sound_Connectors = new Dictionary<string, Sound_Connector>();
            List<Sound_Connector> connectors = new List<Sound_Connector>();
            foreach (var connector in dXSoundXml.Connectors)
            {
                Sound_Connector sc = slot.AddConnector();
                sc.Start_Address = connector.StartAddress;
                sc.Connector_Type = connector.ConnectorType;
                // Both node references still hold XML node IDs here; the two loops below rewrite
                // them.
                sc.Node_ID = connector.NodeId;
                sc.OUT_Node_ID = connector.OutNodeId;
                sc.Node_Index_ID = connector.NodeIndexId;
                sound_Connectors.Add(connector.ConnectorId.ToString(), sc);
                connectors.Add(sc);
            }

            // Replaces each connector's Node_ID with the ID the matching new node got from
            // AddNode; if XML node 5 is listed third, Node_ID 5 becomes tNodes[2].Node_ID. An ID
            // that matches no XML node stays unchanged.
            for (int i = 0; i < connectors.Count; i++)
            {
                var connector = connectors[i];
                for (int j = 0; j < dXSoundXml.Nodes.Count; j++)
                {
                    if (connector.Node_ID == dXSoundXml.Nodes[j].NodeId)
                    {
                        connector.Node_ID = tNodes[j].Node_ID;
                        break;
                    }
                }
            }
            // The same remapping for OUT_Node_ID; the break stops at the first XML node with that
            // ID, so each value is rewritten at most once.
            for (int i = 0; i < connectors.Count; i++)
            {
                var connector = connectors[i];
                for (int j = 0; j < dXSoundXml.Nodes.Count; j++)
                {
                    if (connector.OUT_Node_ID == dXSoundXml.Nodes[j].NodeId)
                    {
                        connector.OUT_Node_ID = tNodes[j].Node_ID;
                        break;
                    }
                }
            }
            // Entries whose ConnectorId matches no imported connector are skipped, here and in the
            // two loops below.
            foreach (var connectorPath in dXSoundXml.ConnectorPaths)
            {

                if (sound_Connectors.TryGetValue(connectorPath.ConnectorId.ToString(), out Sound_Connector connector1))
                {
                    connector1.Add_Path(Convert.ToInt32(connectorPath.PathIndexId), connectorPath.PathX, connectorPath.PathY);
                }
            }
            foreach (var Judgment in dXSoundXml.Judgments)
            {

                if (sound_Connectors.TryGetValue(Judgment.ConnectorId.ToString(), out Sound_Connector connector1))
                {
                    connector1.Add_Judgment(Judgment.RegisterType, Judgment.OperationType, Judgment.ParameterValue);
                }
            }
            foreach (var Action in dXSoundXml.Actions)
            {

                if (sound_Connectors.TryGetValue(Action.ConnectorId.ToString(), out Sound_Connector connector1))
                {
                    connector1.Add_Action(Action.RegisterType, Action.OperationConfig, Action.ParameterValue);
                }
            }
            ImportAction?.Invoke(this, null);
        }
        catch (Exception)
        {
            // Any exception while reading, mapping or building ends here, and whatever was already
            // changed in the slot and project before it stays in place.
            MessageBox.Show(this.TryFindResource("文件解析错误") as string);
        }
        
    }

    private void ExportButton_Click(object sender, RoutedEventArgs e)
    {
        Sound_Slot slot = (Sound_Slot)this.DataContext;
        // Nothing is exported when no slot is set.
        if (slot == null) return;
        DXSoundXml dx = new DXSoundXml();
        SlotDto slot1 = new SlotDto();
        slot1.SlotPriority = slot.Slot_Priority;
        slot1.SlotStartNode = slot.Slot_StartNode;
        slot1.StartAddress = slot.Start_Address;
        slot1.SlotName = slot.Slot_Name;
        dx.Slots = new List<SlotDto>();
        dx.Slots.Add(slot1);

        dx.Nodes = new List<NodeDto>();
        dx.SoundFiles = new List<SoundFileDto>();
        for (int i = 0; i < slot.Nodes.Length; i++)
        {
            var node = slot.Nodes[i];
            // The node whose ID equals Slot_StartNode is left out; every other node is written.
            if(node.Node_ID!= slot.Slot_StartNode)
            {
                NodeDto node1 = new NodeDto();
                node1.NodeId = node.Node_ID;
                node1.NodeName = node.Node_Name;
                node1.StartAddress = node.Start_Address;
                node1.FileId  = node.File_ID;
                node1.NodeConfig = node.Node_Config;
                node1.RepeatAmount = node.Repeat_Amount;
                node1.SoundVolume  = node.Sound_Volume;
                node1.NodeX = node.Node_X;
                node1.NodeY = node.Node_Y;
                node1.NodeW= node.Node_W;
                node1.NodeH = node.Node_H;
                node1.NodeType = node.Node_Type;
                dx.Nodes.Add(node1);

                // Nodes with File_ID 0 add no file, and a file used by several nodes is written
                // only once.
                if(node.File_ID > 0 && !dx.SoundFiles.Any(s => s.FileId == node.File_ID))
                {
                    SoundFileTools sound = null;
                    // A File_ID not found in the project adds no file entry, so the node is
                    // written with an ID the file does not contain.
                    foreach (var s in Sound.dataSet.SoundFiles)
                    {
                        if(s.File_ID == node.File_ID)
                        {
                            sound = s;
                            break;
                        }
                    }
                    if (sound != null)
                    {
                        SoundFileDto soundFileDto = new SoundFileDto();
                        soundFileDto.FileId = sound.File_ID;
                        soundFileDto.StartAddress = sound.Start_Address;
                        soundFileDto.FileName = sound.File_Name;
                        soundFileDto.FileFlag = sound.File_Flag;
                        soundFileDto.FileLength = sound.File_Length;
                        soundFileDto.FileData = sound.Sound_Data;
                        dx.SoundFiles.Add(soundFileDto);
                    }
                }
            }
        }

        dx.Connectors = new List<ConnectorDto>();
        dx.ConnectorPaths = new List<ConnectorPathDto>();
        dx.Actions = new List<ActionDto>();
        dx.Judgments = new List<JudgmentDto>();
        // Each connector is written with all its paths, judgments and actions, each of which
        // carries the Connector_ID that import uses to attach it again.
        for (int i = 0; i < slot.Connectors.Length; i++)
        {
            var connector = slot.Connectors[i];
            ConnectorDto connectorDto = new ConnectorDto();
            connectorDto.ConnectorType = connector.Connector_Type;
            connectorDto.ConnectorId = connector.Connector_ID;
            connectorDto.StartAddress = connector.Start_Address;
            connectorDto.NodeId = connector.Node_ID;
            connectorDto.NodeIndexId = connector.Node_Index_ID;
            connectorDto.OutNodeId = connector.OUT_Node_ID;
            dx.Connectors.Add(connectorDto);
            foreach (var path in connector.Path) {
                ConnectorPathDto connectorPathDto = new ConnectorPathDto();
                connectorPathDto.ConnectorId = path.Connector_ID;
                // The path's Slot_ID is stored as PathIndexId, which import passes back as the
                // index for Add_Path.
                connectorPathDto.PathIndexId = path.Slot_ID;
                connectorPathDto.PathX = path.Path_X;
                connectorPathDto.PathY = path.Path_Y;
                dx.ConnectorPaths.Add(connectorPathDto);
            }
            foreach (var item in connector.Judgments)
            {
                JudgmentDto judgmentDto = new JudgmentDto();
                judgmentDto.ConnectorId = item.Connector_ID;
                judgmentDto.RegisterType = item.Register_Type;
                judgmentDto.OperationType = item.OperationType;
                judgmentDto.ParameterValue = item.Parameter_Value;
                dx.Judgments.Add(judgmentDto);
            }
            foreach (var item in connector.Actions)
            {
                ActionDto action = new ActionDto();
                action.ConnectorId = item.Connector_ID;
                action.RegisterType = item.Register_Type;
                action.OperationConfig = item.Operation_Config;
                action.ParameterValue = item.Parameter_Value;
                dx.Actions.Add(action);
            }
            
        }

        try
        {
            FileService fs = new FileService();
            // The file is named after the slot with an .xml ending; where it is written is decided
            // by ExportToXml.
            fs.ExportToXml(dx, $"{slot.Slot_Name}.xml");
        }
        catch (Exception e1)
        {
            // Any failure while writing is shown to the user together with the exception message.
            MessageBox.Show("导出失败：" + e1.Message);
        }
        

    }
}
