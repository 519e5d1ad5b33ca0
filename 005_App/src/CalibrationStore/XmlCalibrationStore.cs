/*
 * Keeps audiometer calibration in an XML element tree. Each output's calibration lives in an
 * "object" under the "transducers" property, and each value lives in the "value" child of a
 * "calibration" element. That element is chosen by signal name, frequency and filter note, and its
 * value is stored in hundredths. A dictionary of per-output setups (transducer type and serial) is
 * rebuilt on construction and by Load, then filled by Import. Save and ApplyTransducerSetup write
 * those setups back as attributes and raise CalibrationChanged. Lookups read calibrationRoot,
 * which Load sets. GetTransducerSetup checks against the output list taken in
 * OnConnectionEstablished, so it needs a hardware connection first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EmbeddedCalibrationData;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.XmlTools;
using ZenveNo.HardwareControl;
using ResourceStrings;
using HardwareOutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;
using FilterType = ZenveNo.GeneralHardware.Audiometer.FilterType;

namespace CalibrationStore
{
  internal class XmlCalibrationStore : ICalibrationValues, ZenveNo.AudiometerCore.Calibration.ICalibrationReader, ICalibrationNode
  {
    /// <summary>
    /// Tree that Load sets and that lookups, GetCalibrationElement and ApplyTransducerSetup work
    /// on. Import and Save compare their argument with it to decide whether to copy object content
    /// across trees.
    /// </summary>
    XmlElement calibrationRoot;
    /// <summary>
    /// Holds one entry per output added in ResetTransducerSetups. Several keys share one instance,
    /// so setting the type through one key changes it for the others too.
    /// </summary>
    readonly Dictionary<OutputTransducer, TransducerSetup> transducerSetups;
    readonly CalibrationFeatures features;
    /// <summary>
    /// Stays null until OnConnectionEstablished runs, so GetTransducerSetup cannot check outputs
    /// before a connection.
    /// </summary>
    List<OutputTransducer> supportedOutputs;
    /// <summary>
    /// The same instance as the FreeField and FreeFieldMask entries in transducerSetups; each
    /// ResetTransducerSetups replaces it.
    /// </summary>
    FreeFieldSetup freeFieldSetup;
    /// <summary>
    /// Set by the first connection; until then RefreshSupportedTypes does nothing.
    /// </summary>
    bool connected;

    public XmlCalibrationStore(IHardwareControl hardwareControl, CalibrationFeatures calibrationFeatures)
    {
      transducerSetups = new Dictionary<OutputTransducer, TransducerSetup>();
      // A no-op handler, so that raising the event with no subscribers does not throw
      // NullReferenceException.
      CalibrationChanged = (_) => { };
      features = calibrationFeatures;
      // Must come after features is assigned, because each TransducerSetup it creates is given
      // features.
      ResetTransducerSetups();
      hardwareControl.ConnectionEstablished += OnConnectionEstablished;
      // Fixed selector set only here; the setter is private and no other member writes it.
      XPath = "group/property[@name=\"audiometer\"]/object[@type=\"sAS5eAdclJjrP4DoCn\"]";
    }

    /// <summary>
    /// The type comes from GetTransducerSetup, which runs outside the try, so an unsupported output
    /// still throws NotSupportedException. Other failures become NotCalibratedException. The path
    /// needs both the name and the current type on the transducer object, so an element stored
    /// under another type is not found. Stored text "2350" is returned as 23.5.
    /// </summary>
    public double GetCalibrationValue(OutputTransducer output, SignalType signal, int frequency, FilterType filter)
    {
      TransducerType type;
      string transducerPath;
      string signalPath;
      type = GetTransducerType(output);
      transducerPath = GetTransducerPath(type, output);
      // BuildSignalPath gives a relative step, so a "/" joins it to the transducer path, and
      // "/value" selects the stored number.
      signalPath = "/" + CalibrationStore.XmlCalibrationStore.BuildSignalPath(
        features.IsTransducerLinearized(type),
        signal,
        frequency,
        filter) +
           "/value";

      try
      {
        return XmlConvert.ToDouble(
                 XmlHelper.SelectSingleNode(calibrationRoot, transducerPath + signalPath).InnerText) /
               100;
      }
      catch(Exception ex)
      {
        // Any exception inside the try is wrapped, keeping the original as the inner exception.
        // That covers a missing node reached through InnerText and text that XmlConvert cannot
        // parse.
        throw new NotCalibratedException(string.Format(
          "Calibration not found ({0}, {1}, {2}, {3}, {4}): {5}: {6}",
          signal,
          frequency,
          type,
          output,
          filter,
          ex.GetType(),
          ex.Message),
          ex);
      }
    }

    public IFreeFieldSetup FreeFieldSetup => freeFieldSetup;

    /// <summary>
    /// An output or signal of None gives an empty list. Tone-like signals return every stored
    /// frequency in ascending order. Other signals return the single marker 0 when at least one
    /// matching calibration element exists, and an empty list when none does.
    /// </summary>
    public IEnumerable<int> GetFrequencies(OutputTransducer output, SignalType signal, FilterType filter)
    {
      List<int> frequencies;
      string path;
      bool readValues;
      frequencies = new List<int>();
      if(OutputTransducer.None == output || SignalType.None == signal)
      {
        return frequencies;
      }

      TransducerType type = GetTransducerType(output);

      switch(signal)
      {
        case SignalType.Tone:
        case SignalType.Chirp:
        case SignalType.Swept:
          // Passing 0 as the frequency makes BuildSignalPath leave out the frequency predicate, so
          // "/@frequency" selects that attribute on all calibration elements of this signal.
          path = GetTransducerPath(type, output) + "/" +
            BuildSignalPath(
              features.IsTransducerLinearized(type),
              signal,
              0,
              filter) + "/@frequency";
          readValues = true;
          break;
        default:
          path = GetTransducerPath(type, output) + "/" +
            BuildSignalPath(
              features.IsTransducerLinearized(type),
              signal,
              0,
              filter);
          readValues = false;
          break;
      }

      XmlNodeList nodes = XmlHelper.SelectNodes(calibrationRoot, path);
      if(readValues)
      {
        // Each attribute is parsed with XmlConvert.ToInt32, so one non-integer attribute makes the
        // whole call throw.
        frequencies.AddRange(nodes.Cast<XmlNode>().Select(node => XmlConvert.ToInt32(node.InnerText)));
        frequencies.Sort();
      }
      else if(nodes.Count > 0)
      {
        frequencies.Add(0);
      }

      return frequencies;
    }

    public TransducerType GetTransducerType(OutputTransducer output)
    {
      return GetTransducerSetup(output).TransducerType;
    }

    /// <summary>
    /// Used by most lookups. The check runs against supportedOutputs, which only
    /// OnConnectionEstablished sets.
    /// </summary>
    public ITransducerSetup GetTransducerSetup(OutputTransducer output)
    {
      if(!supportedOutputs.Contains(output))
      {
        throw new NotSupportedException(
          "Output transducer " + output + " not supported by device");
      }
      return transducerSetups[output];
    }

    /// <summary>
    /// The left/right side is worked out first from the free-field configuration, for every output,
    /// so an unlisted configuration throws ArgumentException even for an earphone. FreeField
    /// follows that side. FreeFieldMask always takes the left one. Example: with RightOnly and
    /// SpeakerNearField, FreeField gives RightAttachedSpeaker and FreeFieldMask gives
    /// LeftAttachedSpeaker.
    /// </summary>
    public HardwareOutputTransducer GetOutputTransducer(OutputTransducer output)
    {
      bool left;

      switch(freeFieldSetup.FreeFieldConfiguration)
      {
        case FreeFieldConfiguration.Mono:
        case FreeFieldConfiguration.LeftOnly:
        case FreeFieldConfiguration.LeftAndRightSame:
          left = true;
          break;
        case FreeFieldConfiguration.RightOnly:
        case FreeFieldConfiguration.LeftAndRightDifferent:
          left = false;
          break;
        default:
          throw new ArgumentException(
            "Invalid free field transducer configuration");
      }

      if(output == OutputTransducer.FreeField)
      {
        // Reads transducerSetups directly rather than through GetTransducerSetup, so no
        // supported-output check is made here.
        switch(transducerSetups[output].TransducerType)
        {
          case TransducerType.SpeakerFarField:
            return left ? HardwareOutputTransducer.FreeFieldLeft : HardwareOutputTransducer.FreeFieldRight;
          case TransducerType.SpeakerNearField:
            return left ? HardwareOutputTransducer.LeftAttachedSpeaker : HardwareOutputTransducer.RightAttachedSpeaker;
          case TransducerType.AurisControlSpeaker:
            // AurisControl has one hardware output, so the side is ignored.
            return HardwareOutputTransducer.AurisControl;
          case TransducerType.None:
            throw new NotCalibratedException(string.Format(
              "Transducer {0} has not been calibrated",
              output));
          default:
            throw new NotSupportedException(string.Format(
              "Transducer {0} does not support masking",
              output));
        }
      }

      if(output == OutputTransducer.FreeFieldMask)
      {
        switch(transducerSetups[output].TransducerType)
        {
          case TransducerType.SpeakerFarField:
            return HardwareOutputTransducer.FreeFieldLeft;
          case TransducerType.SpeakerNearField:
            return HardwareOutputTransducer.LeftAttachedSpeaker;
          case TransducerType.AurisControlSpeaker:
            return HardwareOutputTransducer.AurisControl;
          case TransducerType.None:
            throw new NotCalibratedException(string.Format(
              "Transducer {0} has not been calibrated",
              output));
          default:
            throw new NotSupportedException(string.Format(
              "Transducer {0} does not support masking",
              output));
        }
      }

      // Every other output is matched to a hardware member of the same name, ignoring case. A name
      // with no such member makes Enum.Parse throw ArgumentException.
      return (HardwareOutputTransducer)Enum.Parse(typeof(HardwareOutputTransducer), output.ToString(), true);
    }

    public int GetFreeFieldAngle(OutputTransducer output)
    {
      return freeFieldSetup.GetFreeFieldAngle(output);
    }

    /// <summary>
    /// The reset comes first, so outputs missing from the new XML fall back to fresh setups.
    /// calibrationRoot is set before Import, so Import sees that the source is the root and copies
    /// nothing. int.MaxValue sets every option bit, so all outputs and the free-field configuration
    /// are read.
    /// </summary>
    public void Load(XmlElement root)
    {
      ResetTransducerSetups();
      calibrationRoot = root;
      Import(root, (ImportExportOption)int.MaxValue);
    }

    /// <summary>
    /// For each output, writes type, linearized, coupler and serial onto its object in
    /// calibrationRoot. A new object is filled from a template. A type of None removes the object,
    /// and nothing is written for it.
    /// </summary>
    public void ApplyTransducerSetup()
    {
      string name;

      foreach(KeyValuePair<OutputTransducer, TransducerSetup> entry in transducerSetups)
      {
        OutputTransducer output = entry.Key;
        TransducerSetup setup = entry.Value;

        name = GetOutputName(output);
        TransducerType type = setup.TransducerType;
        // Passing true means a newly created element is filled from a template.
        // GetOrCreateTransducerElement replaces an element whose type attribute differs, and its
        // old calibration values are lost.
        XmlElement element = GetOrCreateTransducerElement(calibrationRoot, name, type, true);
        if(element != null)
        {
          element.SetAttribute("type", TransducerTypeToName(type));
          element.SetAttribute(
            "linearized",
            XmlConvert.ToString(
              features.IsTransducerLinearized(type)));
          element.SetAttribute("coupler", CouplerToName(GetCoupler(type)));
          element.SetAttribute("serial", setup.Serial);
        }
      }

      CalibrationChanged(calibrationRoot);
    }

    public event Action<XmlElement> CalibrationChanged;

    /// <summary>
    /// Finds the transducer object by name only, without the type check used in
    /// GetCalibrationValue. Returns the existing calibration element when there is one. Otherwise
    /// it appends one whose attributes match what BuildSignalPath will later select, with a value
    /// of 0. Only XmlException is wrapped; other exceptions pass through unchanged.
    /// </summary>
    public object GetCalibrationElement(OutputTransducer output, SignalType signal, int frequency, FilterType filter)
    {
      string transducerPath = GetTransducerObjectPath(output);
      ITransducerSetup setup = GetTransducerSetup(output);
      bool linearized = features.IsTransducerLinearized(setup.TransducerType);
      string path = transducerPath + "/" + BuildSignalPath(linearized, signal, frequency, filter);
      XmlElement calibration = XmlHelper.SelectSingleNode(calibrationRoot, path);
      if(calibration != null)
      {
        return calibration;
      }

      XmlElement transducerElement = XmlHelper.SelectSingleNode(calibrationRoot, transducerPath);
      if(transducerElement == null)
      {
        // A calibration point cannot be added without its transducer object; this method never
        // creates that object.
        throw new Exception("Corrupt Xml structure");
      }

      try
      {
        calibration = XmlHelper.AddElement(transducerElement, "calibration");
        switch(signal)
        {
          case SignalType.Tone:
          case SignalType.Swept:
            // The signaltype values here are the strings GetSignalName returns, so the new element
            // is found again by the same lookup.
            calibration.SetAttribute("signaltype", StringTable.GetString(570));
            calibration.SetAttribute("filtertype", "");
            calibration.SetAttribute("frequency", XmlConvert.ToString(frequency));
            break;
          // Speech gets an empty filtertype and no frequency, since BuildSignalPath puts no
          // predicate beyond signaltype on Speech.
          case SignalType.Speech:
            calibration.SetAttribute("signaltype", StringTable.GetString(582));
            calibration.SetAttribute("filtertype", "");
            break;
          case SignalType.Chirp:
            calibration.SetAttribute("signaltype", StringTable.GetString(590));
            calibration.SetAttribute("filtertype", "");
            calibration.SetAttribute("frequency", XmlConvert.ToString(frequency));
            break;
          case SignalType.NarrowBandNoise:
          case SignalType.HighPassNoise:
          case SignalType.WarbleTone:
          case SignalType.Babble:
          case SignalType.ABLSpeech:
          case SignalType.InverseABLSpeech:
          case SignalType.SpeechInNoise:
            calibration.SetAttribute("signaltype", StringTable.GetString(598));
            calibration.SetAttribute("filtertype", GetFilterNote(linearized, filter));
            break;
          case SignalType.WhiteNoise:
            calibration.SetAttribute("signaltype", StringTable.GetString(614));
            calibration.SetAttribute("filtertype", GetFilterNote(linearized, filter));
            break;
          case SignalType.TFTS:
            calibration.SetAttribute("signaltype", StringTable.GetString(622));
            calibration.SetAttribute("filtertype", GetFilterNote(linearized, filter));
            break;
          case SignalType.InverseChirp:
            calibration.SetAttribute("signaltype", StringTable.GetString(644));
            calibration.SetAttribute("filtertype", GetFilterNote(linearized, filter));
            break;
          // InverseSpeech has a name in GetSignalName but no case here, so it reaches this throw.
          default:
            throw new Exception("Unsupported signal type while adding calibration point");
        }

        // New points start at a stored value of 0, which GetCalibrationValue reads as 0.0.
        XmlHelper.AddElement(calibration, "value").InnerText = "0";
      }
      catch(XmlException ex)
      {
        throw new XmlException(
          "Failed to add calibration element (" + signal + StringTable.GetString(4368) + frequency + StringTable.GetString(4392) + filter + "):" +
          ex.Message, ex);
      }

      return calibration;
    }

    /// <summary>
    /// The element is one returned by GetCalibrationElement. The stored integer is divided by 100,
    /// so "-150" reads as -1.5.
    /// </summary>
    public double GetCalibrationValue(object element)
    {
      return XmlConvert.ToDouble(
               XmlHelper.SelectSingleNode(element as XmlElement, "value").InnerText) /
             100;
    }

    public void SetCalibrationValue(object element, double value)
    {
      // Scaled by 100 and cast to int, which truncates toward zero. For example, 23.456 becomes
      // 2345.6, is stored as 2345, and reads back as 23.45.
      XmlHelper.SelectSingleNode(element as XmlElement, "value").InnerText = XmlConvert.ToString((int)(value*100));
    }

    public string XPath { get; private set; }

    /// <summary>
    /// Reads each transducer object's name, type and serial into the setups of the outputs that
    /// options includes. When source is a different tree, it also copies each object into
    /// calibrationRoot. It then reads the free-field configuration and raises CalibrationChanged
    /// with the source.
    /// </summary>
    public void Import(XmlElement source, ImportExportOption options)
    {
      XmlNodeList nodes;

      nodes =
        XmlHelper.SelectNodes(
          source,
          StringTable.GetString(4418));
      foreach(XmlElement node in nodes)
      {
        OutputTransducer outputTransducer;
        OutputTransducer secondaryTransducer;

        string attribute = node.GetAttribute("name");
        // ParseOutputName throws NotSupportedException for an unknown name, which stops the import
        // partway through. Setups already changed stay changed.
        outputTransducer = ParseOutputName(attribute, out secondaryTransducer);
        if(outputTransducer != OutputTransducer.None &&
           IsIncluded(options, outputTransducer))
        {
          // The four half outputs share one setup, so the last half-output object read decides
          // their common type.
          transducerSetups[outputTransducer].TransducerType =
            ParseTransducerType(node.GetAttribute("type"));
          transducerSetups[outputTransducer].Serial =
            node.GetAttribute("serial");
          // Only the shared AurisControl name sets a secondary output. FreeField and FreeFieldMask
          // hold the same instance, so this writes the same values a second time.
          if(secondaryTransducer != OutputTransducer.None)
          {
            transducerSetups[secondaryTransducer].TransducerType =
              ParseTransducerType(node.GetAttribute("type"));
            transducerSetups[secondaryTransducer].Serial =
              node.GetAttribute("serial");
          }

          if(calibrationRoot != source)
          {
            XmlElement target =
              GetOrCreateTransducerElement(calibrationRoot, attribute, TransducerType.TDH39, false);
            target.InnerXml = node.InnerXml;
            foreach(XmlAttribute attr in node.Attributes)
            {
              target.SetAttribute(attr.Name, attr.Value);
            }
          }
        }
      }
      if((options & ImportExportOption.FreeField) != 0)
      {
        XmlElement configuration;

        configuration =
          XmlHelper.SelectSingleNode(
            source,
            StringTable.GetString(4482));
        if(configuration == null)
        {
          // Used when there is no configuration element. It derives a configuration from the first
          // two transducer values; fewer than two leaves the current configuration unchanged.
          nodes = XmlHelper.SelectNodes(source, "descendant-or-self::property[@name=\"transducer\"]//value");
          if(nodes.Count >= 2)
          {
            HardwareOutputTransducer first = ParseHardwareOutput(nodes[0].InnerText);
            HardwareOutputTransducer second = ParseHardwareOutput(nodes[1].InnerText);
            freeFieldSetup.FreeFieldConfiguration = GetFreeFieldConfiguration(first, second);
          }
        }
        else
        {
          // Parsed by member name, case-sensitive, matching the ToString form Save writes. An
          // unknown name throws ArgumentException.
          freeFieldSetup.FreeFieldConfiguration =
            (FreeFieldConfiguration)Enum.Parse(typeof(FreeFieldConfiguration), configuration.InnerText);
        }
      }

      CalibrationChanged(source);
    }

    /// <summary>
    /// Every flag this store handles. Export does not filter by options.
    /// </summary>
    public ImportExportOption Options
    {
      get { return
        ImportExportOption.Earphones |
        ImportExportOption.Loudspeakers |
        ImportExportOption.Inserts |
        ImportExportOption.SoundfieldLeft |
        ImportExportOption.SoundfieldRight |
        ImportExportOption.FreeField |
        ImportExportOption.FreeFieldHalf;
          }
    }

    /// <summary>
    /// Writes every setup into target. When target is not calibrationRoot, it first copies each
    /// object's content from calibrationRoot. It then rebuilds the free-field group, stores the
    /// configuration, removes objects still named after the bare free-field type, and raises
    /// CalibrationChanged with target.
    /// </summary>
    public void Save(XmlElement target)
    {
      XmlElement groupElement;
      TransducerType freeFieldType;
      string obsoletePath;

      foreach(KeyValuePair<OutputTransducer, TransducerSetup> entry in transducerSetups)
      {
        OutputTransducer output = entry.Key;
        TransducerSetup setup = entry.Value;
        string name = GetOutputName(output);
        TransducerType type = setup.TransducerType;
        XmlElement element = GetOrCreateTransducerElement(target, name, type, false);
        if(element != null)
        {
          // Saving into calibrationRoot itself needs no copy, since its objects already hold the
          // content.
          if(target != calibrationRoot)
          {
            XmlElement sourceElement =
              XmlHelper.SelectSingleNode(calibrationRoot, GetTransducerObjectPath(output));
            element.InnerXml = sourceElement.InnerXml;
          }
          element.SetAttribute("type", TransducerTypeToName(type));
          element.SetAttribute(
            "linearized",
            XmlConvert.ToString(
              features.IsTransducerLinearized(type)));
          element.SetAttribute("coupler", CouplerToName(GetCoupler(type)));
          element.SetAttribute("serial", setup.Serial);
        }
      }

      groupElement =
        XmlHelper.AutoGetElement(
          target,
          StringTable.GetString(4572));

      // The group is cleared and rebuilt, so its members always reflect the current type and
      // configuration.
      groupElement.RemoveAll();
      freeFieldType = transducerSetups[OutputTransducer.FreeFieldMask].TransducerType;
      if(freeFieldType != TransducerType.None)
      {
        // The mask member is added before the FreeField member. GetFreeFieldGroupMember throws for
        // a None type, which is why this block is skipped then.
        string memberName = GetFreeFieldGroupMember(OutputTransducer.FreeFieldMask);
        XmlHelper.AddElement(groupElement, StringTable.GetString(4572), memberName);
        // The result is discarded. The call still throws NotSupportedException when FreeField is
        // not among the connected device's outputs.
        GetTransducerSetup(OutputTransducer.FreeField);
        memberName = GetFreeFieldGroupMember(OutputTransducer.FreeField);
        XmlHelper.AddElement(groupElement, StringTable.GetString(4572), memberName);
      }

      XmlHelper.AutoGetElement(
        target,
        StringTable.GetString(4482)).InnerText =
        freeFieldSetup.FreeFieldConfiguration.ToString();

      obsoletePath = StringTable.GetString(4418);
      // The name to remove depends on the free-field type: "FreeField" for None, otherwise the
      // bare type name. Any other type throws here, after the objects and the group have already
      // been written into target.
      switch(freeFieldType)
      {
        case TransducerType.None:
          obsoletePath += "[@name=\"FreeField\"]";
          break;
        case TransducerType.SpeakerFarField:
          obsoletePath += "[@name=\"SFF\"]";
          break;
        case TransducerType.SpeakerNearField:
          obsoletePath += "[@name=\"SNF\"]";
          break;
        case TransducerType.AurisControlSpeaker:
          obsoletePath += "[@name=\"AurisControl\"]";
          break;
        default:
          throw new ArgumentException("Unknown transducer type");
      }

      foreach(XmlNode obsoleteNode in
        XmlHelper.SelectNodes(target, obsoletePath))
      {
        obsoleteNode.ParentNode.RemoveChild(obsoleteNode);
      }
      CalibrationChanged(target);
    }

    public void Export(XmlElement target, ImportExportOption options)
    {
      // options is not used; an export always writes the full setup through Save.
      Save(target);
    }

    /// <summary>
    /// Ear-coupled and OAEA-coupled types are listed here. Every other type maps to None, which
    /// CouplerToName writes as "No coupler".
    /// </summary>
    static Coupler GetCoupler(TransducerType type)
    {
      switch(type)
      {
        case TransducerType.TDH39:
        case TransducerType.StaxShield:
        case TransducerType.DD45:
        case TransducerType.TdhX5:
        case TransducerType.Dd65:
          return Coupler.Ear;
        case TransducerType.InsertEarphone:
        case TransducerType.IP30:
        case TransducerType.ER3A:
        case TransducerType.SpeakerFarField2018:
        case TransducerType.AurisControlStax2018:
          return Coupler.Oaea;
        default:
          return Coupler.None;
      }
    }

    void OnConnectionEstablished(IHardwareControl hardwareControl)
    {
      IAudiometerControl audiometerControl;

      // supportedOutputs and SupportedTypes are filled from this connection. Setting connected
      // lets later RefreshSupportedTypes calls take effect.
      connected = true;
      audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
      // A snapshot taken at connection time. It is not updated until the next connection. The
      // control names its sockets; the store names the outputs they serve.
      supportedOutputs = DeviceOutputs.GetCalibrationOutputs(audiometerControl.SupportedOutputs);
      // Assigned to the current freeFieldSetup; a later ResetTransducerSetups replaces that
      // instance.
      freeFieldSetup.SupportedTypes = GetSupportedFreeFieldTypes();
    }

    /// <summary>
    /// Puts the fixed free-field type list onto the current freeFieldSetup, for example after Load
    /// has replaced it. Does nothing before the first connection.
    /// </summary>
    public void RefreshSupportedTypes()
    {
      if (connected)
      {
        freeFieldSetup.SupportedTypes = GetSupportedFreeFieldTypes();
      }
    }

    /// <summary>
    /// Matches by name only, so it finds the object whatever its type attribute says.
    /// </summary>
    string GetTransducerObjectPath(OutputTransducer output)
    {
      return string.Format("group/property[@name=\"transducers\"]/object" +
        "[@name=\"{0}\"]",
        GetOutputName(output));
    }

    /// <summary>
    /// Also requires the type attribute to equal the current setup's type name, so it returns
    /// nothing after the type has changed but before the XML is rewritten.
    /// </summary>
    string GetTransducerPath(TransducerType type, OutputTransducer output)
    {
      return string.Format("group/property[@name=\"transducers\"]/object" +
        "[@type=\"{0}\" and @name=\"{1}\"]",
        TransducerTypeToName(type),
        GetOutputName(output));
    }

    /// <summary>
    /// For type None, removes any element of that name and returns null. An element with another
    /// type attribute is removed and rebuilt empty. A matching element is returned unchanged. Only
    /// a new element gets the name attribute; callers set its type attribute.
    /// </summary>
    XmlElement GetOrCreateTransducerElement(XmlElement root, string name, TransducerType type, bool fromTemplate)
    {
      string path;
      XmlElement element;
      path =
        string.Format(
          "group/property[@name=\"transducers\"]/" + "object[@name=\"{0}\"]",
          name);
      element = XmlHelper.SelectSingleNode(root, path);
      if(type == TransducerType.None)
      {
        if(element != null)
        {
          element.ParentNode.RemoveChild(element);
        }
        return null;
      }

      if(element != null &&
         element.GetAttribute("type") != TransducerTypeToName(type))
      {
        element.ParentNode.RemoveChild(element);
        element = null;
      }

      if(element != null)
      {
        return element;
      }

      element =
        XmlHelper.AutoGetElement(
          root,
          "group/property[@name=\"transducers\"]");
      element = XmlHelper.AddElement(element, "object");
      // Without a template the new object is left empty. With a template it is filled from that
      // template, or from a minimal skeleton when LoadTemplate returns null.
      if(fromTemplate)
      {
        XmlElement template = LoadTemplate(type);
        if(template != null)
        {
          element.InnerXml = template.InnerXml;
        }
        else
        {
          XmlElement signalElement;

          signalElement = XmlHelper.AddElement(element, StringTable.GetString(570));
          XmlHelper.AddElement(element, StringTable.GetString(598));
          // The skeleton's default filter follows linearization, matching the filter GetFilterNote
          // turns into an empty note.
          FilterType defaultFilter = features.IsTransducerLinearized(type) ?
            FilterType.FlatLinear :
            FilterType.FlatNonLinear;
          signalElement.SetAttribute(StringTable.GetString(5636), defaultFilter.ToString());
        }
      }
      element.SetAttribute("name", name);

      return element;
    }

    internal static string BuildSignalPath(
      bool linearized,
      SignalType signal,
      int frequency,
      FilterType filter)
    {
      string note;
      string signalName;
      string path;
      note = GetFilterNote(linearized, filter);
      signalName = GetSignalName(signal);
      path = string.Format("calibration[@signaltype=\"{0}\"]", signalName);
      switch(signal)
      {
        case SignalType.Tone:
        case SignalType.Chirp:
        case SignalType.Swept:
          // A frequency of 0 leaves the frequency open, which GetFrequencies uses to match every
          // frequency.
          if(frequency != 0)
          {
            path += string.Format("[@frequency=\"{0}\"]", frequency);
          }
          break;
        case SignalType.WhiteNoise:
        case SignalType.NarrowBandNoise:
        case SignalType.HighPassNoise:
        case SignalType.WarbleTone:
        case SignalType.Babble:
        case SignalType.ABLSpeech:
        case SignalType.InverseABLSpeech:
        case SignalType.SpeechInNoise:
        case SignalType.TFTS:
        case SignalType.InverseChirp:
          if(note == "")
          {
            path += "[@filtertype=\"\"]";
          }
          else
          {
            path += string.Format("[@filtertype=\"{0}\"]", note);
          }
          break;
      }
      return path;
    }

    /// <summary>
    /// An empty result is an empty filtertype attribute in BuildSignalPath. AboveHFLimitLinear gives an
    /// empty note whether or not the transducer is linearized.
    /// </summary>
    static string GetFilterNote(bool linearized, FilterType filter)
    {
      // For a linearized transducer, FlatLinear is the unmarked case. AboveHFLimitNonLinear gets
      // "^HFLimit", and every other filter gets one fixed note.
      if(linearized)
      {
        switch(filter)
        {
          case FilterType.FlatLinear:
          case FilterType.AboveHFLimitLinear:
            return "";
          case FilterType.AboveHFLimitNonLinear:
            return "^HFLimit";
          default:
            return StringTable.GetString(5830);
        }
      }

      // For a non-linearized transducer, FlatNonLinear is the unmarked case. FlatLinear and any
      // unlisted filter share one note.
      switch(filter)
      {
        case FilterType.FlatNonLinear:
        case FilterType.AboveHFLimitLinear:
          return "";
        case FilterType.FlatLinear:
          return StringTable.GetString(5852);
        case FilterType.AboveHFLimitNonLinear:
          return "^HFLimit";
        default:
          return StringTable.GetString(5852);
      }
    }

    /// <summary>
    /// Gives what the "type" attribute holds. ParseTransducerType reverses it: None becomes "" and
    /// back, and SpeakerFarField becomes "SFF" and back.
    /// </summary>
    internal static string TransducerTypeToName(TransducerType type)
    {
      switch(type)
      {
        case TransducerType.None:
          return "";
        case TransducerType.HifiArDriver:
          return StringTable.GetString(5868);
        case TransducerType.SpeakerFarField:
          return "SFF";
        case TransducerType.SpeakerNearField:
          return "SNF";
        case TransducerType.AurisControlSpeaker:
          return "AurisControl";
        default:
          return type.ToString();
      }
    }

    /// <summary>
    /// Enum member names are tried first, case-sensitive. A missing attribute arrives as "" from
    /// XmlElement.GetAttribute and gives None. An unknown name throws NotSupportedException, which
    /// stops an Import.
    /// </summary>
    internal static TransducerType ParseTransducerType(string name)
    {
      if(Enum.IsDefined(typeof(TransducerType), name))
      {
        return (TransducerType)Enum.Parse(typeof(TransducerType), name);
      }

      switch(name)
      {
        case "":
          return TransducerType.None;
        case "SFF":
          return TransducerType.SpeakerFarField;
        case "SNF":
          return TransducerType.SpeakerNearField;
        case "AurisControl":
          return TransducerType.AurisControlSpeaker;
        default:
          if(name == StringTable.GetString(5868))
          {
            return TransducerType.HifiArDriver;
          }
          throw new NotSupportedException(StringTable.GetString(5946) + name + StringTable.GetString(5992));
      }
    }

    /// <summary>
    /// Gives the object name used in the XML. FreeField and FreeFieldMask take their names from the
    /// current type and configuration, and both give null when that type is None. An unlisted
    /// output throws NotSupportedException.
    /// </summary>
    string GetOutputName(OutputTransducer output)
    {
      switch(output)
      {
        case OutputTransducer.None:
          return "";
        case OutputTransducer.Earphone:
          return "Phone";
        case OutputTransducer.Bone:
          return "Bone";
        case OutputTransducer.Loudspeaker:
          return "Loudspeaker";
        case OutputTransducer.ExternalMono:
          return "ExternalMono";
        case OutputTransducer.InsertLeft:
          return "InsertLeft";
        case OutputTransducer.InsertRight:
          return "InsertRight";
        case OutputTransducer.SoundfieldLeft:
          return "SoundfieldLeft";
        case OutputTransducer.SoundfieldRight:
          return "SoundfieldRight";
        case OutputTransducer.FreeField:
        case OutputTransducer.FreeFieldMask:
          return GetFreeFieldName(output);
        case OutputTransducer.FreeFieldLeft:
          return "FreeFieldLeft";
        case OutputTransducer.FreeFieldRight:
          return "FreeFieldRight";
        case OutputTransducer.LeftAttachedSpeaker:
          return "SNFLeft";
        case OutputTransducer.RightAttachedSpeaker:
          return "SNFRight";
        default:
          throw new NotSupportedException("OutputTransducer " + output + StringTable.GetString(5992));
      }
    }

    /// <summary>
    /// Tone and Swept share a name, as do Speech and InverseSpeech, so each pair reads the same
    /// calibration elements. The seven noise-like signals also share one name and differ only by
    /// filter note.
    /// </summary>
    internal static string GetSignalName(SignalType signal)
    {
      switch(signal)
      {
        case SignalType.Tone:
        case SignalType.Swept:
          return StringTable.GetString(570);
        case SignalType.Speech:
        case SignalType.InverseSpeech:
          return StringTable.GetString(582);
        case SignalType.Chirp:
          return StringTable.GetString(590);
        case SignalType.NarrowBandNoise:
        case SignalType.HighPassNoise:
        case SignalType.WarbleTone:
        case SignalType.Babble:
        case SignalType.ABLSpeech:
        case SignalType.InverseABLSpeech:
        case SignalType.SpeechInNoise:
          return StringTable.GetString(598);
        case SignalType.WhiteNoise:
          return StringTable.GetString(614);
        case SignalType.TFTS:
          return StringTable.GetString(622);
        case SignalType.InverseChirp:
          return StringTable.GetString(644);
        default:
          throw new NotCalibratedException();
      }
    }

    static OutputTransducer ParseOutputName(
      string name,
      out OutputTransducer secondary)
    {
      // Set first, so every path that returns a primary output also leaves secondary at None
      // unless the AurisControl branch changes it.
      secondary = OutputTransducer.None;
      switch(name)
      {
        case "":
          return OutputTransducer.None;
        case "Phone":
          return OutputTransducer.Earphone;
        case "Bone":
          return OutputTransducer.Bone;
        case "Loudspeaker":
          return OutputTransducer.Loudspeaker;
        case "ExternalMono":
          return OutputTransducer.ExternalMono;
        case "InsertLeft":
          return OutputTransducer.InsertLeft;
        case "InsertRight":
          return OutputTransducer.InsertRight;
        case "SoundfieldLeft":
          return OutputTransducer.SoundfieldLeft;
        case "SoundfieldRight":
          return OutputTransducer.SoundfieldRight;
        case "FreeFieldLeft":
        case "FreeFieldRight":
        case "SNFLeft":
        case "SNFRight":
          // All four half-output names map to FreeFieldLeft, which shares its setup with the other
          // three.
          return OutputTransducer.FreeFieldLeft;
      }

      if(name == StringTable.GetString(6390) || name == StringTable.GetString(6410))
      {
        return OutputTransducer.FreeFieldMask;
      }
      if(name == StringTable.GetString(6432) || name == StringTable.GetString(6452))
      {
        return OutputTransducer.FreeField;
      }
      // GetFreeFieldName returns this one name for AurisControlSpeaker on both outputs, so a
      // single object sets both FreeFieldMask and FreeField.
      if(name == StringTable.GetString(6474))
      {
        secondary = OutputTransducer.FreeField;
        return OutputTransducer.FreeFieldMask;
      }
      if(name == StringTable.GetString(6508) ||
         name == StringTable.GetString(6530) ||
         name == StringTable.GetString(6552) ||
         name == StringTable.GetString(6574))
      {
        return OutputTransducer.FreeFieldLeft;
      }

      throw new NotSupportedException("OutputTransducer " + name + StringTable.GetString(5992));
    }

    /// <summary>
    /// In Mono, LeftOnly and LeftAndRightSame, FreeField is named as FreeFieldMask, so both outputs
    /// share one object. Example: with SpeakerFarField, LeftAndRightSame gives both the mask's
    /// far-field name. LeftAndRightDifferent gives FreeField its own name.
    /// </summary>
    string GetFreeFieldName(OutputTransducer output)
    {
      if(output == OutputTransducer.FreeField)
      {
        switch(freeFieldSetup.FreeFieldConfiguration)
        {
          case FreeFieldConfiguration.Mono:
          case FreeFieldConfiguration.LeftOnly:
          case FreeFieldConfiguration.LeftAndRightSame:
            output = OutputTransducer.FreeFieldMask;
            break;
        }
      }

      switch(transducerSetups[output].TransducerType)
      {
        case TransducerType.SpeakerFarField:
          return output == OutputTransducer.FreeFieldMask ?
            StringTable.GetString(6410) :
            StringTable.GetString(6452);
        case TransducerType.SpeakerNearField:
          return output == OutputTransducer.FreeFieldMask ?
            StringTable.GetString(6390) :
            StringTable.GetString(6432);
        case TransducerType.AurisControlSpeaker:
          return StringTable.GetString(6474);
        case TransducerType.None:
          return null;
        default:
          throw new Exception("Unsupported free field output type");
      }
    }

    /// <summary>
    /// Each Coupler that GetCoupler returns is mapped here. Any other value throws FormatException.
    /// </summary>
    static string CouplerToName(Coupler coupler)
    {
      switch(coupler)
      {
        case Coupler.None:
          return "No coupler";
        case Coupler.Ear:
          return "EAR";
        case Coupler.Oaea:
          return "OAEA";
        default:
          throw new FormatException(StringTable.GetString(6710));
      }
    }

    /// <summary>
    /// Builds a group member name from an output prefix and a type suffix, with the same
    /// FreeField-to-mask remapping as GetFreeFieldName. AurisControlSpeaker returns one fixed name
    /// whatever the output. None and other types throw ArgumentException.
    /// </summary>
    string GetFreeFieldGroupMember(OutputTransducer output)
    {
      string suffix;
      FreeFieldConfiguration configuration;

      configuration = freeFieldSetup.FreeFieldConfiguration;
      switch(configuration)
      {
        case FreeFieldConfiguration.Mono:
        case FreeFieldConfiguration.LeftOnly:
        case FreeFieldConfiguration.LeftAndRightSame:
          if(output == OutputTransducer.FreeField)
          {
            output = OutputTransducer.FreeFieldMask;
          }
          break;
      }

      // freeFieldSetup is stored as a TransducerSetup in the dictionary, and TransducerType is
      // read through that type.
      switch(((TransducerSetup)freeFieldSetup).TransducerType)
      {
        case TransducerType.SpeakerFarField:
          suffix = StringTable.GetString(6744);
          break;
        case TransducerType.SpeakerNearField:
          suffix = StringTable.GetString(6758);
          break;
        case TransducerType.AurisControlSpeaker:
          return StringTable.GetString(6770);
        default:
          throw new ArgumentException(StringTable.GetString(6804));
      }

      switch(output)
      {
        case OutputTransducer.FreeFieldMask:
          return StringTable.GetString(6856) + suffix;
        case OutputTransducer.FreeField:
          return StringTable.GetString(6866) + suffix;
        case OutputTransducer.FreeFieldLeft:
          return StringTable.GetString(6876) + suffix;
        case OutputTransducer.FreeFieldRight:
          return StringTable.GetString(6888) + suffix;
        case OutputTransducer.LeftAttachedSpeaker:
          return StringTable.GetString(6900) + suffix;
        case OutputTransducer.RightAttachedSpeaker:
          return StringTable.GetString(6912) + suffix;
        default:
          throw new ArgumentException(StringTable.GetString(6804));
      }
    }

    /// <summary>
    /// Turns a stored transducer value into a hardware output, for working out the configuration
    /// during Import. Plain and table names are both accepted; an unknown name throws
    /// ArgumentException and stops the import.
    /// </summary>
    static HardwareOutputTransducer ParseHardwareOutput(string name)
    {
      switch(name)
      {
        case "FreeFieldLeft":
          return HardwareOutputTransducer.FreeFieldSpeaker1;
        case "FreeFieldRight":
          return HardwareOutputTransducer.FreeFieldSpeaker2;
        case "SNFLeft":
          return HardwareOutputTransducer.FreeFieldSpeaker3;
        case "SNFRight":
          return HardwareOutputTransducer.FreeFieldSpeaker4;
      }

      if(name == StringTable.GetString(6924))
      {
        return HardwareOutputTransducer.FreeFieldLeft;
      }
      if(name == StringTable.GetString(6944))
      {
        return HardwareOutputTransducer.FreeFieldRight;
      }
      if(name == StringTable.GetString(6964))
      {
        return HardwareOutputTransducer.LeftAttachedSpeaker;
      }
      if(name == StringTable.GetString(6982))
      {
        return HardwareOutputTransducer.RightAttachedSpeaker;
      }
      if(name == StringTable.GetString(6508))
      {
        return HardwareOutputTransducer.NearFieldSpeaker1;
      }
      if(name == StringTable.GetString(6530))
      {
        return HardwareOutputTransducer.NearFieldSpeaker2;
      }
      if(name == StringTable.GetString(6552))
      {
        return HardwareOutputTransducer.NearFieldSpeaker3;
      }
      if(name == StringTable.GetString(6574))
      {
        return HardwareOutputTransducer.NearFieldSpeaker4;
      }
      if(name == StringTable.GetString(6770))
      {
        return HardwareOutputTransducer.AurisControl;
      }

      throw new ArgumentException(StringTable.GetString(7000));
    }

    /// <summary>
    /// Clear comes first, because Dictionary.Add throws on a key that already exists. FreeField and
    /// FreeFieldMask share the new freeFieldSetup, and the four half outputs share halfSetup. Any
    /// FreeFieldSetup handed out earlier, including SupportedTypes set on it, now belongs to the
    /// replaced instance.
    /// </summary>
    void ResetTransducerSetups()
    {
      transducerSetups.Clear();
      transducerSetups.Add(OutputTransducer.None, new TransducerSetup(features));
      transducerSetups.Add(OutputTransducer.Earphone, new TransducerSetup(features));
      transducerSetups.Add(OutputTransducer.Bone, new TransducerSetup(features));
      transducerSetups.Add(OutputTransducer.Loudspeaker, new TransducerSetup(features));
      transducerSetups.Add(OutputTransducer.ExternalMono, new TransducerSetup(features));
      transducerSetups.Add(OutputTransducer.InsertLeft, new TransducerSetup(features));
      transducerSetups.Add(OutputTransducer.InsertRight, new TransducerSetup(features));
      transducerSetups.Add(OutputTransducer.SoundfieldLeft, new TransducerSetup(features));
      transducerSetups.Add(OutputTransducer.SoundfieldRight, new TransducerSetup(features));
      freeFieldSetup = new FreeFieldSetup();
      transducerSetups.Add(OutputTransducer.FreeField, freeFieldSetup);
      transducerSetups.Add(OutputTransducer.FreeFieldMask, freeFieldSetup);
      TransducerSetup halfSetup = new TransducerSetup(features);
      transducerSetups.Add(OutputTransducer.FreeFieldLeft, halfSetup);
      transducerSetups.Add(OutputTransducer.FreeFieldRight, halfSetup);
      transducerSetups.Add(OutputTransducer.LeftAttachedSpeaker, halfSetup);
      transducerSetups.Add(OutputTransducer.RightAttachedSpeaker, halfSetup);
    }

    /// <summary>
    /// A lazy sequence that gives the same four types each time it is enumerated.
    /// </summary>
    static IEnumerable<TransducerType> GetSupportedFreeFieldTypes()
    {
      yield return TransducerType.None;
      yield return TransducerType.SpeakerFarField;
      yield return TransducerType.SpeakerNearField;
      yield return TransducerType.AurisControlSpeaker;
    }

    /// <summary>
    /// Either output being AurisControl gives Mono, as do two equal outputs. Two different outputs
    /// give LeftAndRightDifferent. For example, FreeFieldSpeaker1 and FreeFieldSpeaker2 give
    /// LeftAndRightDifferent. LeftOnly, RightOnly and LeftAndRightSame are never derived here.
    /// </summary>
    static FreeFieldConfiguration GetFreeFieldConfiguration(
      HardwareOutputTransducer first,
      HardwareOutputTransducer second)
    {
      if(first == HardwareOutputTransducer.AurisControl ||
         second == HardwareOutputTransducer.AurisControl)
      {
        return FreeFieldConfiguration.Mono;
      }
      else if(first != second)
      {
        return FreeFieldConfiguration.LeftAndRightDifferent;
      }
      else
      {
        return FreeFieldConfiguration.Mono;
      }
    }

    /// <summary>
    /// Maps each output to its option flag. Outputs not listed fall through to true and are always
    /// included.
    /// </summary>
    static bool IsIncluded(ImportExportOption options, OutputTransducer output)
    {
      switch(output)
      {
        case OutputTransducer.None:
          return false;

        case OutputTransducer.Earphone:
        case OutputTransducer.Bone:
          return (options & ImportExportOption.Earphones) != 0;

        case OutputTransducer.Loudspeaker:
        case OutputTransducer.ExternalMono:
          return (options & ImportExportOption.Loudspeakers) != 0;

        case OutputTransducer.InsertLeft:
        case OutputTransducer.InsertRight:
          return (options & ImportExportOption.Inserts) != 0;

        case OutputTransducer.SoundfieldLeft:
          return (options & ImportExportOption.SoundfieldLeft) != 0;

        case OutputTransducer.SoundfieldRight:
          return (options & ImportExportOption.SoundfieldRight) != 0;

        case OutputTransducer.FreeField:
        case OutputTransducer.FreeFieldMask:
          return
            (options & ImportExportOption.FreeField) !=
            0;

        case OutputTransducer.FreeFieldLeft:
        case OutputTransducer.FreeFieldRight:
        case OutputTransducer.LeftAttachedSpeaker:
        case OutputTransducer.RightAttachedSpeaker:
          return (options & ImportExportOption.FreeFieldHalf) != 0;
      }

      return true;
    }

    /// <summary>
    /// Parses the embedded bytes as a document and selects the node whose content becomes a new
    /// object's inner XML. GetOrCreateTransducerElement handles a null result.
    /// </summary>
    static XmlElement LoadTemplate(TransducerType type)
    {
      return XmlHelper.SelectSingleNode(XmlHelper.Load(GetTemplateData(type)).DocumentElement, StringTable.GetString(7038));
    }

    /// <summary>
    /// Far-field and near-field speakers share one template. Types with no case here fall back to
    /// one fixed table string instead of a device template.
    /// </summary>
    static byte[] GetTemplateData(TransducerType type)
    {
      switch(type)
      {
        case TransducerType.TDH39:
          return CalibrationDataSource.GetTdh39Template();
        case TransducerType.InsertEarphone:
          return CalibrationDataSource.GetInsertEarphoneTemplate();
        case TransducerType.StaxShield:
          return CalibrationDataSource.GetStaxShieldTemplate();
        case TransducerType.AurisControlStax:
          return CalibrationDataSource.GetAurisControlStaxTemplate();
        case TransducerType.HifiBc:
          return CalibrationDataSource.GetHifiBcTemplate();
        case TransducerType.MBA4A28Ohm:
          return CalibrationDataSource.GetMba4A28OhmTemplate();
        case TransducerType.TdhX:
          return CalibrationDataSource.GetTdhXTemplate();
        case TransducerType.HifiArDriver:
          return CalibrationDataSource.GetHifiArDriverTemplate();
        case TransducerType.SpeakerFarField:
        case TransducerType.SpeakerNearField:
          return CalibrationDataSource.GetSpeakerTemplate();
        case TransducerType.TdhX5:
          return CalibrationDataSource.GetTdhX5Template();
        case TransducerType.MbA7:
          return CalibrationDataSource.GetMbA7Template();
        case TransducerType.SpeakerFarField2018:
          return CalibrationDataSource.GetSpeakerFarField2018Template();
        case TransducerType.SpeakerNearField2018:
          return CalibrationDataSource.GetSpeakerNearField2018Template();
        case TransducerType.AurisControlSpeaker2018:
          return CalibrationDataSource.GetAurisControlSpeaker2018Template();
        case TransducerType.AurisControlStax2018:
          return CalibrationDataSource.GetAurisControlStax2018Template();
      }

      return System.Text.Encoding.UTF8.GetBytes(StringTable.GetString(7108));
    }

  }
}
