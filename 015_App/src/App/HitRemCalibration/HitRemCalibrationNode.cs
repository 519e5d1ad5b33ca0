/*
 * Moves calibration data between the in-memory store inherited from the base class and an XML
 * element. In memory the levels are decibels; in the XML they are linear amplitudes, so loading
 * applies 20·log10 and saving applies 10^(x/20). Load empties the `calibrationValues` and
 * `preRecordedData` collections before Import refills them. Import reads in-situ levels and
 * function ids when the Insitu flag is set, and transducer curves and pre-recorded entries when
 * the Transducers flag is set. Save, which Export calls, writes every group whatever the options
 * are.
 */
namespace App.HitRemCalibration {
  using System.Collections.Generic;
  using ZenveNo.GeneralHardware;
  using ZenveNo.GeneralHardware.HardwareCalibration;
  using ZenveNo.GeneralHardware.HitRem;
  using ZenveNo.HitRemCore;
  using ZenveNo.XmlTools;
  using ZALNERO.Magnum.Hardware.MagnumHardware.Properties;

  /// <summary>
  ///   Calibration node
  /// </summary>
  internal class HitRemCalibrationNode : CalibrationBase, ICalibrationNode {

    /// <summary>
    ///   Create an instance
    /// </summary>
    /// <param name="parent">Parent calibration instance</param>
    public HitRemCalibrationNode(IHardwareCalibration parent) :
      base(parent) {
    }


    /// <summary>
    ///   Get pre-recorded calibration level
    /// </summary>
    /// <param name="signal">Signal type</param>
    /// <returns>Pre-recorded level</returns>
    public override int GetPreRecordedCalibrationLevel(SignalType signal) {
      // Noise and NarrowBandNoise share one level, and Speech and Music return the same value. Any
      // other signal throws NotSupportedException, with the signal formatted into a resource
      // message.
      switch (signal) {
        case SignalType.Noise:
        case SignalType.NarrowBandNoise:
          return 14500;
        case SignalType.Speech:
          return 9000;
        case SignalType.Music:
          return 9000;
        default:
          throw new System.NotSupportedException(string.Format(Resources.Magnum_PreRecorded_Line_1001, signal));
      }
    }


    /// <summary>
    ///   XPath from parent node to calibration
    /// </summary>
    public string XPath {
      get {
        // The fixed string is passed through XmlConvert.EncodeLocalName on every read, which
        // escapes any characters that are not valid in an XML name.
        return System.Xml.XmlConvert.EncodeLocalName("k;kï‚;ï‚9rï‚ï‚ï]9d'&ÏÃ¦$Ã±$Ã‰.Ã½Ã­/Ã‘-Ã¥5Ã°Ã·8Ã™.Ã Ã£-Ã©:Ã‚Ã£-Ã¤7Ã¥Ã…Ã­++Ã‘Â¨*Ã­Â¸0Ã©:Ã‚Ã£-Ã¤<íÆ0ÃÅ;ï‚ÿùò8óóýø4ôôþý49nñi");
      }
    }


    /// <summary>
    ///   Get options
    /// </summary>
    public ImportExportOption Options {
      get {
        // These are the two flags that Import tests, so a caller passing Options gets both groups
        // loaded.
        return ImportExportOption.Insitu | ImportExportOption.Transducers;
      }
    }


    /// <summary>
    ///   Load node
    /// </summary>
    /// <param name="source">Stream to read node data from</param>
    public override void Load(System.Xml.XmlElement source) {
      // Both stores are emptied first, so a value with no node in the source stays unset instead
      // of keeping what was held before.
      calibrationValues.Clear();
      preRecordedData.Clear();
      Import(source, ImportExportOption.All);
    }


    /// <summary>
    ///   Save node
    /// </summary>
    /// <param name="source">Stream to save node data to</param>
    public override void Save(System.Xml.XmlElement source) {
      // Microphone is written twice: once as a level, and once as a curve under a fixed node name.
      // On import that same name is read by LoadLegacyCalibration, which treats text longer than
      // 100 characters as a curve.
      SaveCalibration(source, InputTransducer.Headphones);
      SaveCalibration(source, InputTransducer.Microphone);
      SaveNumber(source, InputTransducer.Microphone, "84oclbSl");
      SaveCalibration(source, InputTransducer.PlayVoltage);
      SaveCalibration(source, InputTransducer.ProbeTubeVoltage);
      SaveCalibration(source, InputTransducer.MeasurementVoltage);
      SaveCalibration(source, InputTransducer.MeasurementVoltageAmplified);
      SaveCalibration(source, InputTransducer.MeasurementMicrophone);
      SaveCalibration(source, InputTransducer.MicrophoneHATS);
      // These transducers are saved as hex-binary curves, matching LoadCalibrationFunction on
      // import.
      SaveNumber(source, InputTransducer.IPhoneEarphone);
      SaveNumber(source, InputTransducer.IPhoneSpeaker);
      SaveNumber(source, InputTransducer.Ipod);
      SaveNumber(source, InputTransducer.IpodMic);
      // Function ids are written as raw numbers with no decibel conversion, under the ';' node
      // names that LoadCalibrationValue reads.
      SaveCalibrationValue(source, InputTransducer.HeadphoneFunctionId);
      SaveCalibrationValue(source, InputTransducer.MicFunctionId);
      SaveCalibrationValue(source, InputTransducer.ProbeTubeFunctionId);

      // Each pre-recorded entry either updates its matching element or adds a new one.
      foreach (KeyValuePair<PreRecordedKey, PreRecordedData> pair in preRecordedData) {
        SavePrerecorded(source, pair.Key, pair.Value);
      }
    }


    /// <summary>
    ///   Export calibration parameters
    /// </summary>
    /// <param name="parent">
    ///   Node to export into
    /// </param>
    /// <param name="option">
    ///   Options
    /// </param>
    public void Export(System.Xml.XmlElement parent, ImportExportOption option) {
      // The option is ignored and everything is written, while Import honours the flags.
      Save(parent);
    }


    /// <summary>
    ///   Import calibration parameters
    /// </summary>
    /// <param name="parent">
    ///   Parent node to import from
    /// </param>
    /// <param name="option">
    ///   Options
    /// </param>
    public void Import(System.Xml.XmlElement parent, ImportExportOption option) {
      // The flags are tested bitwise, so one call can request both groups.
      if ((option & ImportExportOption.Insitu) != 0) {
        LoadCalibration(parent, InputTransducer.Headphones);
        // Microphone is read from two legacy node names in turn. When both are present, the second
        // one read is applied after the first.
        LoadLegacyCalibration(parent, InputTransducer.Microphone, "549g9;Ï²Ï¸×¡Ü¨ÏÏšÛŒÙ§Ù€Ú¬Ú€Ú¯Ã³+â½°1Âµ9");
        LoadLegacyCalibration(parent, InputTransducer.Microphone, "84oclbSl");
        LoadCalibration(parent, InputTransducer.PlayVoltage);
        LoadCalibration(parent, InputTransducer.ProbeTubeVoltage);
        LoadCalibration(parent, InputTransducer.MeasurementVoltage);
        LoadCalibration(parent, InputTransducer.MeasurementVoltageAmplified);
        LoadCalibrationValue(parent, InputTransducer.HeadphoneFunctionId);
        LoadCalibrationValue(parent, InputTransducer.MicFunctionId);
        LoadCalibrationValue(parent, InputTransducer.ProbeTubeFunctionId);
      }
      if ((option & ImportExportOption.Transducers) != 0) {
        LoadCalibration(parent, InputTransducer.MeasurementMicrophone);
        LoadCalibration(parent, InputTransducer.MicrophoneHATS);
        LoadCalibrationFunction(parent, InputTransducer.IPhoneEarphone);
        LoadCalibrationFunction(parent, InputTransducer.IPhoneSpeaker);
        LoadCalibrationFunction(parent, InputTransducer.Ipod);
        LoadCalibrationFunction(parent, InputTransducer.IpodMic);
        // Each matching element becomes one entry: the key is rebuilt from its attributes and the
        // data from its hex-binary content.
        foreach (System.Xml.XmlElement node in XmlHelper.SelectNodes(parent, System.Xml.XmlConvert.EncodeLocalName("k;kï‚;ï‚9rï‚ï‚ï]9d'&ÏÃ¦$Ã±$Ã‰.Ã½Ã­/Ã‘-Ã¥5Ã°Ã·8Ã™.Ã Ã£-Ã©:Ã‚Ã£-Ã¤7Ã¥Ã‡Ã‚Ã¥(Ã´<Ã±Ã‚"))) {
          PreRecordedKey key = LoadPrerecordedCalibration(node);
          PreRecordedData data = new PreRecordedData();
          data.ReadRawData(XmlHelper.ToHexBinary(node));
          // A later element with the same key replaces the earlier entry.
          if (preRecordedData.ContainsKey(key)) {
            preRecordedData.Remove(key);
          }
          preRecordedData.Add(key, data);
        }
      }
    }


    /// <summary>
    ///   Load a single calibration level
    /// </summary>
    /// <param name="parent">
    ///   Parent node
    /// </param>
    /// <param name="input">
    ///   Input transducer
    /// </param>
    private void LoadCalibration(System.Xml.XmlElement parent, InputTransducer input) {
      // The node name is the prefix plus ':' plus the enum member name, encoded as an XML name.
      System.Xml.XmlElement node = XmlHelper.SelectSingleNode(parent, System.Xml.XmlConvert.EncodeLocalName(string.Concat("84oclbSl:", input)));
      if (node == null) {
        return;
      }
      string str = node.InnerText;

      // A fixed marker or empty text stores NaN. SaveCalibration keeps NaN as NaN through the
      // power step, so on the next save the node is removed.
      if (str == "Û¨Ç‡Ú…Úƒ" || str == "") {
        SetCalibrationValue(input, double.NaN);
        return;
      }

      double value = System.Xml.XmlConvert.ToDouble(str);
      // Zero is skipped because log10(0) is negative infinity, so any earlier value is left as it
      // was. For example, 0.5 gives 20·log10(0.5) ≈ -6.02 dB and 10 gives 20 dB.
      if (value != 0) {
        SetCalibrationValue(input, 20 * System.Math.Log10(value));
      }
    }


    /// <summary>
    ///   Load calibration function
    /// </summary>
    /// <param name="parent">
    ///   Parent node
    /// </param>
    /// <param name="input">
    ///   Input transducer
    /// </param>
    private void LoadCalibrationFunction(System.Xml.XmlElement parent, InputTransducer input) {
      System.Xml.XmlElement node = XmlHelper.SelectSingleNode(parent, System.Xml.XmlConvert.EncodeLocalName(string.Concat("84oclbSl:", input)));
      if (node == null) {
        return;
      }
      // The element content is decoded from hex binary and wrapped as a correction curve.
      byte[] data = XmlHelper.ToHexBinary(node);
      SetCalibration(input, new CorrectionCurve(data));
    }


    /// <summary>
    ///   Load a legacy calibration level
    /// </summary>
    /// <param name="parent">
    ///   Parent node
    /// </param>
    /// <param name="input">
    ///   Input transducer
    /// </param>
    /// <param name="legacyTag">
    ///   Legacy node name
    /// </param>
    private void LoadLegacyCalibration(System.Xml.XmlElement parent, InputTransducer input, string legacyTag) {
      System.Xml.XmlElement node = XmlHelper.SelectSingleNode(parent, System.Xml.XmlConvert.EncodeLocalName("84oclbSl:" + legacyTag));
      if (node == null) {
        return;
      }
      string str = node.InnerText;
      // Text of up to 100 characters is taken as a single linear number and converted to decibels;
      // ReadValue defaults to NaN. Longer text is taken as hex-binary curve data.
      if (str.Length <= 100) {
        SetCalibrationValue(input, 20 * System.Math.Log10(XmlHelper.ReadValue(str, double.NaN)));
      }
      else {
        byte[] data = XmlHelper.ToHexBinary(node);
        SetCalibration(input, new CorrectionCurve(data));
      }
    }


    /// <summary>
    ///   Load a calibration value
    /// </summary>
    /// <param name="parent">
    ///   Parent node
    /// </param>
    /// <param name="input">
    ///   Transducer to load
    /// </param>
    private void LoadCalibrationValue(System.Xml.XmlElement parent, InputTransducer input) {
      // These nodes use ';' rather than ':' after the prefix. The null default tells a missing
      // node apart from an empty value.
      string value = XmlHelper.ReadValue(parent, System.Xml.XmlConvert.EncodeLocalName("84oclbSl;" + input), (string)null);
      if (value == null) {
        return;
      }

      double parsedValue;
      // Malformed or out-of-range text is stored as 0 instead of throwing. SaveCalibrationValue
      // treats 0 as absent, so the node is dropped on the next save.
      try {
        parsedValue = System.Xml.XmlConvert.ToDouble(value);
      }
      catch (System.FormatException) {
        parsedValue = 0;
      }
      catch (System.OverflowException) {
        parsedValue = 0;
      }

      SetCalibrationValue(input, parsedValue);
    }


    /// <summary>
    ///   Save a calibration value
    /// </summary>
    /// <param name="parent">
    ///   Parent node
    /// </param>
    /// <param name="input">
    ///   Transducer to save
    /// </param>
    private void SaveCalibrationValue(System.Xml.XmlElement parent, InputTransducer input) {
      double level = GetCalibrationValue(input);

      // NaN and 0 both remove the node; any other value is written unchanged.
      if (double.IsNaN(level) || level == 0.0) {
        XmlHelper.Remove(XmlHelper.SelectSingleNode(parent, System.Xml.XmlConvert.EncodeLocalName("84oclbSl;" + input)));
      }
      else {
        XmlHelper.AutoGetElement(parent, System.Xml.XmlConvert.EncodeLocalName("84oclbSl;" + input)).InnerText = System.Xml.XmlConvert.ToString(level);
      }
    }


    /// <summary>
    ///   Save a calibration level
    /// </summary>
    /// <param name="parent">
    ///   Parent node
    /// </param>
    /// <param name="input">
    ///   Input transducer
    /// </param>
    private void SaveCalibration(System.Xml.XmlElement parent, InputTransducer input) {
      double level = GetCalibrationValue(input);

      // Converts decibels back to linear amplitude. For example, -6.02 gives about 0.5, 20 gives
      // 10, and 0 dB gives 1. NaN stays NaN and leads to removal.
      level = System.Math.Pow(10, level / 20);

      if (double.IsNaN(level)) {
        XmlHelper.Remove(XmlHelper.SelectSingleNode(parent, System.Xml.XmlConvert.EncodeLocalName("84oclbSl:" + input)));
      }
      else {
        XmlHelper.AutoGetElement(parent, System.Xml.XmlConvert.EncodeLocalName("84oclbSl:" + input)).InnerText = System.Xml.XmlConvert.ToString(level);
      }
    }


    /// <summary>
    ///   Save calibration function
    /// </summary>
    /// <param name="parent">
    ///   Parent node
    /// </param>
    /// <param name="input">
    ///   Input transducer
    /// </param>
    private void SaveNumber(System.Xml.XmlElement parent, InputTransducer input) {
      // The node name defaults to the enum member name, as LoadCalibrationFunction expects.
      SaveNumber(parent, input, input.ToString());
    }


    /// <summary>
    ///   Save calibration function
    /// </summary>
    /// <param name="parent">
    ///   Parent node
    /// </param>
    /// <param name="input">
    ///   Input transducer
    /// </param>
    /// <param name="nodeName">
    ///   Node name to use
    /// </param>
    private void SaveNumber(System.Xml.XmlElement parent, InputTransducer input, string nodeName) {
      CorrectionCurve curve = GetCalibrationCurve(input);
      // A missing curve removes any node left from an earlier save.
      if (curve == null) {
        XmlHelper.Remove(XmlHelper.SelectSingleNode(parent, System.Xml.XmlConvert.EncodeLocalName("84oclbSl:" + nodeName)));
      }
      else {
        XmlHelper.AutoGetElement(parent, System.Xml.XmlConvert.EncodeLocalName("84oclbSl:" + nodeName)).InnerText = XmlHelper.ToStringFromHexBinary(curve.WriteRawData());
      }
    }


    /// <summary>
    ///   Load a prerecorded calibration level
    /// </summary>
    /// <param name="source">
    ///   Source node
    /// </param>
    /// <returns>
    ///   Calibration
    /// </returns>
    private static PreRecordedKey LoadPrerecordedCalibration(System.Xml.XmlElement source) {
      bool earphone;
      OutputTransducer output;

      // The first attribute sets both the output transducer and the earphone flag used below. An
      // unknown value throws FormatException, with that value placed in the message.
      switch (source.GetAttribute("+$>â”¹â”»â”¿â•")) {
        case "/rQ":
          earphone = true;
          output = OutputTransducer.Earphone;
          break;
        case "&rtf]":
          earphone = false;
          output = OutputTransducer.Speaker;
          break;
        default:
          throw new System.FormatException("Ä™Ã Ã¸" + source.GetAttribute("+$>â”¹â”»â”¿â•") + "Ã•jf[PI[ÃºÂ¼Ã€¼Ã…Â´Â²");
      }

      InputTransducer input;

      // The second attribute, combined with the earphone flag, selects one of four input
      // transducers; this is the reverse of the mapping in SavePrerecorded.
      switch (source.GetAttribute("2,w")) {
        case "(rqd`Ã•":
          input = earphone ? InputTransducer.IPhoneEarphone : InputTransducer.IPhoneSpeaker;
          break;
        case "!qXZr-":
          input = earphone ? InputTransducer.Ipod : InputTransducer.IpodMic;
          break;
        default:
          throw new System.FormatException("Û¸Á„" + source.GetAttribute("2,w") + "Ã•jf[PI[ÃºÂ¼Ã€¼Ã…Â´Â²");
      }

      // GetAttribute returns an empty string for a missing attribute, and XmlConvert.ToInt32
      // throws FormatException on it, so these two attributes are required.
      int fs = System.Xml.XmlConvert.ToInt32(source.GetAttribute("<<4*6+](2)((±ª"));
      int id = System.Xml.XmlConvert.ToInt32(source.GetAttribute("68*:]<6*:-÷ğ«"));
      SignalType signal;
      // A missing signal attribute defaults to Noise. Otherwise Enum.Parse needs an exact member
      // name and throws ArgumentException for an unknown one.
      if (source.GetAttribute("7 #,ò§áÀ÷±½") == "") {
        signal = SignalType.Noise;
      }
      else {
        signal = (SignalType)System.Enum.Parse(typeof(SignalType), source.GetAttribute("7 #,ò§áÀ÷±½"));
      }

      string value = source.GetAttribute("9 ê²­êªê¬®ê§€êµñµ˜×Šû‚•");
      // A missing version attribute is read as version 1.
      int insituVersion = value == "" ? 1 : System.Xml.XmlConvert.ToInt32(value);

      return new PreRecordedKey(fs, id, signal, input, output, insituVersion);
    }


    /// <summary>
    ///   Save prerecorded calibration to node
    /// </summary>
    /// <param name="destination">
    ///   Parent node
    /// </param>
    /// <param name="key">
    ///   Key
    /// </param>
    /// <param name="data">
    ///   Prerecorded data
    /// </param>
    private static void SavePrerecorded(System.Xml.XmlElement destination, PreRecordedKey key, PreRecordedData data) {
      string equipment;
      string earphone;

      // Each of the four supported inputs maps back to the attribute pair that
      // LoadPrerecordedCalibration decodes. Any other input throws ArgumentException.
      switch (key.Input) {
        case InputTransducer.IPhoneEarphone:
          equipment = "/rQ";
          earphone = "(rqd`Ã•";
          break;
        case InputTransducer.IPhoneSpeaker:
          equipment = "&rtf]";
          earphone = "(rqd`Ã•";
          break;
        case InputTransducer.Ipod:
          equipment = "/rQ";
          earphone = "!qXZr-";
          break;
        case InputTransducer.IpodMic:
          equipment = "&rtf]";
          earphone = "!qXZr-";
          break;
        default:
          throw new System.ArgumentException("pgz8$;ø2ù-oñÂÿÃ§;Ø§Ù°Ù“ÚÚ£Û¦");
      }

      // Formatted with XmlConvert so the number reads back through XmlConvert.ToInt32 on load.
      string level = System.Xml.XmlConvert.ToString(key.Level);
      string signalInfo = string.Format("k+nÃÈ(qïº°î´ä˜Æ»ÙÃ°Ù„ÚŸÃÃ•2", key.Signal.ToString());
      // The extra clause is appended to the signal part of the selector only for Noise.
      if (key.Signal == SignalType.Noise) {
        signalInfo += "Ø‡Ù¤ÙÙ”Úõ¾û©";
      }

      // The selector is built from the equipment, the earphone value, both levels and the signal
      // part, and is used to find the element already stored for this key.
      string selector = string.Format("2jÏÕ±x¾¥½¬ÃƒÀŒÅ“Ã”ÈŒË’ÎŒÃ–ÃšÃ™ÂŒÃ–ÃƒÀŒÉ–ÈŒÌ–Ê–ÊŒÈ™Ì–Ê‚Ä¼ÃŒ:jÎÕ±yjÍ½¤].ÆÉ·]yjÍ½¥¸.Ä°Ç¤¯yjÉ²·rÄ¼ÃŒ:jÏÕ±yjÍ½¤].ÆÉ·]yjÍ½¥¸.Ä°Ä¨½yjÉ²·rÄ¼ÃŒ:xjÏÕ±yjÍ½¤].ÆÉ·]yjÍ½¥¸.Ä°Ÿ±í¡yjÉ²·rÄ¼ÃŒ:xjÏÕ±yjÍ½¤].ÆÉ·]yjÍ½¥¸.Ä°Ǣ·yjÉ²·rÄ¼ÃŒ:xjÎÕ±yjÍ½¤].ÆÉ·]yjÍ½¥¸.Ä°Ž¹ïºžyjÉ²·rÄ¼ÃŒ:xjÎÕ±yjÍ½¤].ÆÉ·]yjÍ½¥¸.Ä°ŹÃ½ÂyjÉ²·rÄ¼ÃŒ:xêŠí’__xê´³Áêˆ·ÂçÔêÊìêÇïŽjË½¤}k|xêŠí’__xê´³Á¼°žîÃë€½xêŠí’__xê´³Áêˆ·Âçìê°ïk¼¤}xêŠí’__xê´³Á¼°žîÃ뀽|xêŠí’__xê´³Áêˆ·Âçæê¿ïk¼¤}xêŠí’__xê´³Á¼°žîÃ뀽|xêŠí’__xê´³Áêˆ·Âçæê½ïk¼¤}xêŠí’__xê´³Á¼°žîÃ뀽|xêŠí’__xê´³Áêˆ·ÂçÚê£ïªÃˆÅÔÙÔÍÜÇï¬ÃˆÂÉËÌì¯°Ë…xêŠí’__xê´³Á®ÏäÚ¬Â€·ŽÌÚ¨¯¬Ú¤¸“Ú¤…¸ªÍÖ…¬ÏƒÚ¤ÁšÀxêŠí’__xê´³Á¼°žîÃ뀽°×´Ëï¬ÂšÆ‰·½¶“Å£õí¨ÈïÁšÑ˜îùçŸÇ¬‰°ŽÀÇ˜ÃÆšÍëõï¶Ï´¾î¦’¶˜±î¢•9 êªÁ¨×Í¨åè·ÈÚœÁ¼°žîÃënê»ŽÆˆ¶¦½š¶›¾ô‘¥óŖܰóõèñ˜˜åùù®ñ°’°¤‡Àë ª°ýáúç°îÏ­Ì¹ªÄ‘–’¸òôçéû”°rjÍ½©:x", equipment, earphone, level, key.CalibrationLevel, signalInfo);
      System.Xml.XmlElement sourceNode = XmlHelper.SelectSingleNode(destination, selector);
      // Null data deletes the matching element if one exists.
      if (data == null) {
        XmlHelper.Remove(sourceNode);
      }
      else {
        // A new element is added under its container with every key attribute, so
        // LoadPrerecordedCalibration can rebuild the same key. An existing element keeps its
        // attributes and only its content is replaced.
        if (sourceNode == null) {
          sourceNode = XmlHelper.AddElement(XmlHelper.AutoGetElement(destination, "-rèÛ°ÙÙÙ™Ú˜Ú’Ú…Ú’ÙŠÚŒÚœÚŽÚ™×"), "<<4*6+]öíë¨ì¢ç£íî");
          XmlHelper.WriteAttribute(sourceNode, "+$>â”¹â”»â”¿â•", equipment);
          XmlHelper.WriteAttribute(sourceNode, "2,w", earphone);
          XmlHelper.WriteAttribute(sourceNode, "<<4*6+](2)((±ª", level);
          XmlHelper.WriteAttribute(sourceNode, "68*:]<6*:-÷ğ«", key.CalibrationLevel);
          XmlHelper.WriteAttribute(sourceNode, "7 #,ò§áÀ÷±½", key.Signal);
          XmlHelper.WriteAttribute(sourceNode, "9 ê²­êªê¬®ê§€êµñµ˜×Šû‚•", key.InsituVersion);
        }

        // The data is stored as hex binary, which Import decodes with XmlHelper.ToHexBinary.
        sourceNode.InnerText = XmlHelper.ToStringFromHexBinary(data.WriteRawData());
      }
    }
  }
}
