using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

namespace LedControl
{
    /// <summary>
    /// Управление ЛЕД'ами на индикаторе
    /// </summary>
    class LedController : CommunicationUser, ILedControl
    {
        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="communicationControl"></param>
        public LedController(ICommunicationControl communicationControl)
            : base(communicationControl)
        {
        }

        #endregion

        #region ILedControl Members

        /// <summary>
        /// Счётчик групп ЛЕДов.
        /// Всегда 0, т.к.групп нет
        /// </summary>
        public int GroupCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Обращение к группе ЛЕДов для управления.
        /// Всегда бросает исключение - групп нет.
        /// </summary>
        /// <param name="index">Порядковый номер группы ЛЕДов</param>
        /// <returns>Контроллер группы ЛЕДов</returns>
        public ILedGroup this[int index]
        {
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Счётчик индивидуально управляемых диодов.
        /// Всегда 1 - на индикаторе один диод.
        /// </summary>
        public int SingleDiodeCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Индексы индивидуально управляемых диодов.
        /// Всегда состоит из одного элемента - 0.
        /// </summary>
        public IEnumerable<int> SingleDiodeIndexes
        {
            get { yield return 0; }
        }

        public IEnumerable<int> ColoredDiodeIndexes
        {
            get { yield return 0; }
        }

        /// <summary>
        /// Включает или выключает отдельный ЛЕД.
        /// Всегда бросает исключение - индикатор статуса не поддерживает такие команды.
        /// </summary>
        /// <param name="index">Порядковый номер группы ЛЕД</param>
        /// <param name="state">Состояние ЛЕД</param>
        public void SetSingleDiode(int index, LedState state)
        {
            throw new NotSupportedException();
        }

        public void SetSingleColoredDiode(int o, LedState state, int color)
        {
            // Only index 0 exists, matching SingleDiodeIndexes and ColoredDiodeIndexes.
            if (o!=0)
                throw new ArgumentOutOfRangeException("o");

            switch (state)
            {
                case LedState.Off:
                    // Same pattern as the Black entry, so Off and On with Black send the same
                    // byte.
                    Command(new[] { false,false,false });
                    break;
                case LedState.On:
                    bool[] buf;
                    // The alpha byte is forced to opaque before lookup, so a caller passing RGB
                    // only (for example 0x00FF0000) still matches the opaque key stored for Red.
                    // Any other value, including nearby shades, has no entry and throws below.
                    if (_ledStatesDictionary.TryGetValue(color | unchecked((int)0xFF000000), out buf))
                    {
                        Command(buf);
                    }
                    else
                    {
                        throw new NotSupportedException(string.Format("Цвет {0} не поддерживается",System.Drawing.Color.FromArgb(color)));
                    }                    
                    break;
                case LedState.Interval:
                    throw new NotSupportedException("Индикатор статуса на принимает команды на мигание");
                default:
                    throw new NotSupportedException("Недопустимый параметр state: " + state);
            }
        }

        /// <summary>
        /// Установка уровня яркости диодов
        /// Всегда бросает исключение - управление яркостью ЛЕД'ов не поддерживается
        /// </summary>
        public short Intensity
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Установка частоты мигания
        /// Всегда бросает исключение - управление интервалами мигания ЛЕД'ов не поддерживается
        /// </summary>
        public short FlashRate
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Выключить все ЛЕДы.
        /// Всегда бросает исключение - команда не поддерживается
        /// </summary>
        public void Clear()
        {
            throw new NotSupportedException();
        }        
    

        /// <summary>
        /// Keys are full opaque ARGB values from System.Drawing.Color. Each value is the red,
        /// green, blue channel pattern that Command encodes. The map is filled once in the static
        /// constructor and shared by all instances.
        /// </summary>
        private static readonly Dictionary<int, bool[]> _ledStatesDictionary = new Dictionary<int, bool[]>();

        static LedController()
        {
            // Black has a key of its own, so On with colour 0 resolves here and sends the same
            // byte as Off.
            _ledStatesDictionary.Add(System.Drawing.Color.Black.ToArgb(), new bool[] { false, false, false });
            _ledStatesDictionary.Add(System.Drawing.Color.Red.ToArgb(), new bool[] { true, false, false });
            _ledStatesDictionary.Add(System.Drawing.Color.Green.ToArgb(), new bool[] { false, true, false });
            _ledStatesDictionary.Add(System.Drawing.Color.Blue.ToArgb(), new bool[] { false, false, true });
            _ledStatesDictionary.Add(System.Drawing.Color.LightGreen.ToArgb(), new bool[] { true, true, false });
            _ledStatesDictionary.Add(System.Drawing.Color.Purple.ToArgb(), new bool[] { true, false, true });
            _ledStatesDictionary.Add(System.Drawing.Color.LightBlue.ToArgb(), new bool[] { false, true, true });
            _ledStatesDictionary.Add(System.Drawing.Color.White.ToArgb(), new bool[] { true, true, true });
        }

        /// <summary>
        /// These are the exact keys accepted by SetSingleColoredDiode after the alpha byte is
        /// forced to opaque.
        /// </summary>
        public IEnumerable<int> SupportedColors
        {
            get { return _ledStatesDictionary.Keys; }
        }

        /// <summary>
        /// Needs at least three elements; indexes 0, 1 and 2 are read without a length check.
        /// </summary>
        void Command(params bool[] singleLed)
        {
            byte led = 0;
            Parameters p = new Parameters();
            // Bits 0 and 2 are set when their flag is false, bit 1 when its flag is true. For
            // example, Red {true,false,false} gives 4, Off {false,false,false} gives 5, and White
            // {true,true,true} gives 2.
            if (!singleLed[0])
                led |= 1;
            if (singleLed[1])
                led |= 2;
            if (!singleLed[2])
                led |= 4;
            p.Write(led);
            // The single byte written above is the only parameter sent with command 513.
            Comm.SendCommand(513, ref p);
        }

        #endregion
    }
}
