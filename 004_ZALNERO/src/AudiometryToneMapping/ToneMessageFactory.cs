/*
 * Converts one stored tone-test point from the audiogram and test-logic types into a
 * TonePointStoredMessage for the communication layer. The single static method copies side,
 * levels, masking and status in an object initializer, then chooses the curve type from the
 * conduction type first and the store type second. It holds no state, so calls are independent of
 * each other.
 */
using System;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;
using AuditBaseCommunication;

namespace AudiometryToneMapping{

internal static class ToneMessageFactory {

	public static AuditBaseCommunication.TonePointStoredMessage  CreateTonePointMessage( ZenveNo.GeneralSuiteAndModuleInterface.EarSide side, double frequency, double intensity, bool maskingFlag, double maskingLevel, ZenveNo.AudiogramSuiteAndModuleInterface.ThresholdStatus status, ZALNERO.AUD.AUDLogic.TestLogic.ToneStoreType storeType, ZenveNo.AudiogramSuiteAndModuleInterface.ConductionTypes conductionType   )
{
	// Casts to int truncate toward zero, so 1000.9 Hz becomes 1000 and -2.5 dB becomes -2. Any
	// side other than Right maps to Left, and any status other than Heard maps to NotHeard.
	AuditBaseCommunication.TonePointStoredMessage tonePointStoredMessage = new AuditBaseCommunication.TonePointStoredMessage {
		Side = side == ZenveNo.GeneralSuiteAndModuleInterface.EarSide.Right ? AuditBaseCommunication.TonePointStoredMessage.EarSide.Right : AuditBaseCommunication.TonePointStoredMessage.EarSide.Left,
		Frequency = (int)frequency,
		Intensity = (int)intensity,
		MaskingFlag = maskingFlag,
		MaskingLevel = (int)maskingLevel,
		Status = status == ZenveNo.AudiogramSuiteAndModuleInterface.ThresholdStatus.Heard? AuditBaseCommunication.TonePointStoredMessage.ThresholdStatus.Heard:AuditBaseCommunication.TonePointStoredMessage.ThresholdStatus.NotHeard
		};
		// Bone conduction takes precedence, so a bone point is labeled BONE whatever its store
		// type, and storeType is read only for non-bone points.
		if (conductionType == ZenveNo.AudiogramSuiteAndModuleInterface.ConductionTypes.Bone)
		{
			tonePointStoredMessage.Type = AuditBaseCommunication.TonePointStoredMessage.CurveType.BONE;
		}
		else
		{
			// A store type matching none of these three cases leaves Type unassigned, so the
			// message keeps whatever value its Type property starts with.
			switch (storeType)
			{
				case ZALNERO.AUD.AUDLogic.TestLogic.ToneStoreType.AudibleIntensityReference:
					tonePointStoredMessage.Type = AuditBaseCommunication.TonePointStoredMessage.CurveType.AIR;
					break;
				case ZALNERO.AUD.AUDLogic.TestLogic.ToneStoreType.UserControlledLevel:
					tonePointStoredMessage.Type = AuditBaseCommunication.TonePointStoredMessage.CurveType.UCL;
					break;
				case ZALNERO.AUD.AUDLogic.TestLogic.ToneStoreType.MostComfortableLevel:
					tonePointStoredMessage.Type = AuditBaseCommunication.TonePointStoredMessage.CurveType.MCL;
					break;
			}
		}
		// Each call builds and returns a new message, and nothing is cached.
		return tonePointStoredMessage;
	}
}

}
