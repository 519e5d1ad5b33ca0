// The part's short helper namespaces, which its files name without a using line.
global using ebm6gr4WXc1JG0orpY;
global using V54FG8wNwamVGZk2Ey;
global using hKLemkHIXd2gcAUBOa;
global using BoYhWDBjwOCh9qls4C;
global using RAJ0HOlNqjDAI8DmFV;
global using aCkqBvSxDw6QKWvqhO8;
global using ZALNERO.Thor.Common.HardwareControl;
global using ZALNERO.Thor.Common.HardwareControl.Audiometer;
global using SwitchState = Audiometry.Control.AudiometerController.SwitchState;
global using IMeasurement = ZenveNo.HardwareControl.HitRem.IMeasurement;
global using IRmsMeasurement = ZenveNo.HardwareControl.HitRem.IRmsMeasurement;
global using ISingleFrequencyMeasurement = ZenveNo.HardwareControl.HitRem.ISingleFrequencyMeasurement;
global using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;
global using IFftMultiInputsMeasurement = ZenveNo.HardwareControl.HitRem.IFftMultiInputsMeasurement;
global using IAttackReleaseMeasurement = ZenveNo.HardwareControl.HitRem.IAttackReleaseMeasurement;
