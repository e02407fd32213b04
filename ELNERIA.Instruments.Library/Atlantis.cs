using System;
using System.Linq;
using System.Threading;
using FTD2XX_NET;
using System.Runtime.InteropServices;

namespace ELNERIA.Instruments.Library
{
    public enum Motion
    {
        /// <summary>
        /// The numeric values are sent as-is by SetMotion and parsed back by GetMotion through a
        /// direct cast, so Stop, Up and Down must keep 0, 1 and -1.
        /// </summary>
        Stop = 0,
        Up = 1,
        Down = -1,
        /// <summary>
        /// Nothing is never sent as a number. SetMotion writes "!" for it, which leaves that
        /// platform's slot unset in the command.
        /// </summary>
        Nothing=2
    }

    /// <summary>
    /// Representa clase para ajuste de movimiento motores plataformas
    /// </summary>
    public class PlatformsMotion
    {
        private Motion _motPlat1;
        private Motion _motPlat2;
        private Motion _motPlat3;
        private Motion _motPlat4;

        public PlatformsMotion(Motion MotionP1,Motion MotionP2,Motion MotionP3,Motion MotionP4)
        {
            _motPlat1 = MotionP1;
            _motPlat2 = MotionP2;
            _motPlat3 = MotionP3;
            _motPlat4 = MotionP4;
        }
        public PlatformsMotion(int MotionP1, int MotionP2, int MotionP3, int MotionP4)
        {
            // This overload uses its own wire coding, unlike the Motion enum values: 0 is Stop, 1
            // is Down, 2 is Up, and any other value becomes Nothing. So new PlatformsMotion(1, 2,
            // 0, 7) gives Down, Up, Stop, Nothing. Passing enum integers here (for example -1 for
            // Down) yields Nothing.
            if (MotionP1 == 0) _motPlat1 = Motion.Stop;
            else if (MotionP1 == 1) _motPlat1 = Motion.Down;
            else if (MotionP1 == 2) _motPlat1 = Motion.Up;
            else _motPlat1 = Motion.Nothing;

            if (MotionP2 == 0) _motPlat2 = Motion.Stop;
            else if (MotionP2 == 1) _motPlat2 = Motion.Down;
            else if (MotionP2 == 2) _motPlat2 = Motion.Up;
            else _motPlat2 = Motion.Nothing;

            if (MotionP3 == 0) _motPlat3 = Motion.Stop;
            else if (MotionP3 == 1) _motPlat3 = Motion.Down;
            else if (MotionP3 == 2) _motPlat3 = Motion.Up;
            else _motPlat3 = Motion.Nothing;

            if (MotionP4 == 0) _motPlat4 = Motion.Stop;
            else if (MotionP4 == 1) _motPlat4 = Motion.Down;
            else if (MotionP4 == 2) _motPlat4 = Motion.Up;
            else _motPlat4 = Motion.Nothing;
        }


        public Motion MotionP1
        {
            get { return _motPlat1; }
            set { _motPlat1 = value; }
        }

        public Motion MotionP2
        {
            get { return _motPlat2; }
            set { _motPlat2 = value; }
        }

        public Motion MotionP3
        {
            get { return _motPlat3; }
            set { _motPlat3 = value; }
        }

        public Motion MotionP4
        {
            get { return _motPlat4; }
            set { _motPlat4 = value; }
        }
    }
    /// <summary>
    /// Representa a clase de acceso de la plataforma Atlantis
    /// </summary>
    public class Atlantis
    {
        private const int _BAUDRATE = 57600;
        private const string _DEVICEDESCRIPTION = "ELNERIA-Atlantis Platforms";
        uint ftdiDeviceCount;
        FTD2XX_NET.FTDI.FT_STATUS ftStatus = FTD2XX_NET.FTDI.FT_STATUS.FT_OK;
        FTDI myFtdiDevice;
        Thread connThread;

        public delegate void ConnectDeviceEventHandler();
        public event ConnectDeviceEventHandler ConnectDevice;

        public delegate void DisconnectDeviceEventHandler();
        public event DisconnectDeviceEventHandler DisconnectDevice;

        public Atlantis()
        {

        }
        /// <summary>
        /// Inicialización de escucha de eventos de conexión de la plataforma.
        /// </summary>
        public void StartListener()
        {
            // The device instance must exist before the thread starts, because ConnCheck uses it
            // on its first pass.
            myFtdiDevice = new FTDI();
            connThread = new Thread(new ThreadStart(ConnCheck));
            connThread.Name = "connThread";
            connThread.IsBackground = true;
            connThread.Start(); 
        }
        /// <summary>
        /// Detiene la escucha de eventos de conexión de la plataforma.
        /// </summary>
        public void StopListener()
        {
            // Throws if StartListener has not been called, because connThread is still null.
            connThread.Abort();
        }
        /// <summary>
        /// Inicia la conexión con la plataforma.
        /// </summary>
        /// <param name="SerialNumber">String que representa el número de serie del dispositivo conectado</param>
        /// <returns>'0' si la conexión ha tenido éxito, '-1' en caso contrario.</returns>
        public int Connect(string SerialNumber)
        {
            // A new FTDI instance replaces the one the listener uses, which is closed first if it
            // is open. From then on ConnCheck works with this handle.
            if (myFtdiDevice != null && myFtdiDevice.IsOpen)
            {
                myFtdiDevice.Close();
            }
            myFtdiDevice = new FTDI();
            ftStatus = myFtdiDevice.OpenBySerialNumber(SerialNumber);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return -1;
            }
            // A baud-rate failure closes the device opened just above and returns -1.
            ftStatus = myFtdiDevice.SetBaudRate(_BAUDRATE);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                myFtdiDevice.Close();
                return -1;
            }
            
            return 0;
        }
        /// <summary>
        /// Cierra la conexión con la plataforma
        /// </summary>
        /// <returns>'0' si la conexión ha tenido éxito, '-1' en caso contrario.</returns>
        public int Close()
        {
            // Returns -1 when neither StartListener nor Connect has created a device instance.
            if (myFtdiDevice == null)
            {
                return -1;
            }
            ftStatus = myFtdiDevice.Close();
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// Lista los dispositivos Atlantis conectados
        /// </summary>
        /// <returns>El vector con la información de las plataformas conectadas, 'null' si ha habido un error</returns>
        public static FTDI.FT_DEVICE_INFO_NODE[] ListDevice()
        {
            int i = 0;
            int c = 0;
            FTDI myFtdiDevice = new FTDI();
            uint ftdevicecount = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;
            // Check if there are dev
                       
            ftStatus = myFtdiDevice.GetNumberOfDevices(ref ftdevicecount);
            //Get the info
            FTDI.FT_DEVICE_INFO_NODE[] ftdidevices = new FTDI.FT_DEVICE_INFO_NODE[ftdevicecount];
            FTDI.FT_DEVICE_INFO_NODE[] atlantisDevices = null;
            ftStatus = myFtdiDevice.GetDeviceList(ftdidevices);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                // Null here means the device list could not be read, which is different from an
                // empty array meaning no matching devices.
                return null;
            }
            //Check if are devices Atlantis
            try
            {
                // Two passes are made: the first counts matching devices to size the result, and
                // the second copies them in. When nothing matches, the result is an empty array,
                // not null.
                for (uint devIndex = 0; (devIndex < ftdevicecount); devIndex++)
                {
                    if (ftdidevices[devIndex].Description.ToString() == _DEVICEDESCRIPTION) c++;
                }
                //Create array of devices
                 atlantisDevices = new FTDI.FT_DEVICE_INFO_NODE[c];
                 //Get devices
                 for (uint devIndex = 0; (devIndex < ftdevicecount); devIndex++)
                 {
                     if (ftdidevices[devIndex].Description.ToString() == _DEVICEDESCRIPTION)
                     {
                         atlantisDevices[i] = ftdidevices[devIndex];
                         i++;
                     }
                 }
            }
            catch { return null; }
            return atlantisDevices;
        }

        /// <summary>
        /// Obtiene datos (informacion) a cerca de las plataformas conectadas a modo de eventos. Cuando finaliza llama al método "ConnectDevice" o "DisconnectDevice"
        /// </summary>
        public void ConnCheck()
        {
            for (;;)
            {
                try
                {
                    // Check if there are dev
                    ftStatus = myFtdiDevice.GetNumberOfDevices(ref ftdiDeviceCount);
                    if (ftStatus == FTDI.FT_STATUS.FT_OK)
                    {
                        Console.WriteLine("Number of FTDI devices: " + ftdiDeviceCount.ToString());
                    }
                    else
                    {
                        Console.WriteLine("Failed to get number of devices (error " + ftStatus.ToString() + ")");
                    }
                    //If there aren't dev desconnected event
                    if (ftdiDeviceCount == 0)
                    {
                        if (myFtdiDevice.IsOpen)
                        {
                            myFtdiDevice.Close();
                        }
                        DisconnectDevice();
                    }
                    else
                    {
                        //If device is desconnected we can scan if there aren't a Atlantis conected
                        if (!myFtdiDevice.IsOpen)
                        {
                            bool flg=false;
                            //Get the info
                            FTDI.FT_DEVICE_INFO_NODE[] ftdidevices = new FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];
                            ftStatus = myFtdiDevice.GetDeviceList(ftdidevices);
                            if (ftStatus == FTDI.FT_STATUS.FT_OK)
                            {
                                for (uint devIndex = 0; (devIndex < ftdiDeviceCount); devIndex++)
                                {
                                    Console.WriteLine("Device Index: " + devIndex.ToString());
                                    Console.WriteLine("Flags: " + String.Format("{0:x}", ftdidevices[devIndex].Flags));
                                    Console.WriteLine("Type: " + ftdidevices[devIndex].Type.ToString());
                                    Console.WriteLine("ID: " + String.Format("{0:x}", ftdidevices[devIndex].ID));
                                    Console.WriteLine("Location ID: " + String.Format("{0:x}", ftdidevices[devIndex].LocId));
                                    Console.WriteLine("Serial Number: " + ftdidevices[devIndex].SerialNumber.ToString());
                                    Console.WriteLine("Description: " + ftdidevices[devIndex].Description.ToString());
                                  
                                    if (ftdidevices[devIndex].Description == _DEVICEDESCRIPTION)
                                    {
                                        flg = true;
                                    }
                                }

                            }
                            //If device detected is a Atlantis open newly and generate conn event
                            if (flg)
                            {
                                // The device is opened by description, not by serial number. With
                                // several matching devices, which one is opened is left to the
                                // driver.
                                ftStatus = myFtdiDevice.OpenByDescription(_DEVICEDESCRIPTION);
                                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                                {
                                    Console.WriteLine("Failed to open device (error " + ftStatus.ToString() + ")");
                                }
                                // Set parameters
                                ftStatus = myFtdiDevice.SetBaudRate(_BAUDRATE);
                                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                                {
                                    Console.WriteLine("Failed to set Baud rate (error " + ftStatus.ToString() + ")");
                                }
                                if (myFtdiDevice.IsOpen)
                                {
                                    ConnectDevice();
                                }
                            }
                        }
                    }
                    // This check runs on every pass, so ConnectDevice or DisconnectDevice is
                    // raised about once a second even when nothing has changed. Handlers must
                    // tolerate repeated calls, and they run on connThread, not on the caller's
                    // thread.
                    if (myFtdiDevice.IsOpen)
                    {
                        ConnectDevice();
                    }
                    else
                    {
                        DisconnectDevice();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                // The loop runs forever at about one pass per second. It only ends when
                // StopListener aborts the thread or the process exits, since the thread is a
                // background thread.
                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Enviar string a la plataforma conectada
        /// </summary>
        /// <param name="sData">String de datos a enviar a la plataforma</param>
        /// <param name="flagRead">Si es '0' no espera respuesta si es '1' espera respuesta de la plataforma.</param>
        /// <returns>la frase que se debe extraer.</returns>
        private string SendDataToDevice(string sData, bool flagRead)
        {
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;
            uint numBytesWritten;
            try
            {
                numBytesWritten = 0;

                ftStatus = myFtdiDevice.Write(sData, sData.Length, ref numBytesWritten);
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                {
                    System.Console.WriteLine("Failed to write to device (error " + ftStatus.ToString() + ")");
                    // Every failure is returned as text starting with "Error". Callers detect
                    // failure by that prefix rather than by an exception.
                    return ("Error: FTDI not OK " + ftStatus.ToString());
                }

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("SendDataToDevice: " + ex.Message);
                return ("Error: " + ex.Message);
            }

            if (flagRead)
            {
                uint numBytesAvailable = 0;
                int retries = 0;
                do
                {
                    // Check the receive buffer ;
                    ftStatus = myFtdiDevice.GetRxBytesAvailable(ref numBytesAvailable);
                    if (ftStatus != FTDI.FT_STATUS.FT_OK)
                    {
                        Console.WriteLine("Failed to get number of bytes available to read (error " + ftStatus.ToString() + ")");
                        return ("Error Check RX FTDI not OK");
                    }
                    retries++;
                    if (retries > 100)
                    {
                        return ("Error (100 retries) - RX " + numBytesAvailable + " bytes");
                    }
                    System.Threading.Thread.Sleep(10);
                } while (numBytesAvailable < 3); //Cabecera mas porcentaje

                uint numBytesRead = 0;
                string sDataRx;
                // Now read the data from the input buffer
                ftStatus = myFtdiDevice.Read(out sDataRx, numBytesAvailable, ref numBytesRead);
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                {
                    Console.WriteLine("Failed to read data (error " + ftStatus.ToString() + ")");
                    return ("Error RX FTDI not OK");
                }
                return sDataRx;
            }
            
            // With flagRead false no reply is awaited and the result is "" on success. SetHeight
            // and SetMotion therefore only detect write failures.
            return "";
        }

        #region Responses
        /// <summary>
        /// Obtiene la versión de software de la plataforma
        /// </summary>
        /// <returns>Un string con la versión (XX.XX) o "" si ha habido un error</returns>
        public string GetSoftwareVersion()
        {
            // A valid reply splits on '#' into exactly two parts once '<' and '>' are removed. The
            // version is the second part, and any other shape gives "".
            string sswver = SendDataToDevice("#<swv>", true);
            //Remove the start and stop character
            sswver = sswver.Replace("<", "").Replace(">", "");
            //When return we can split by "#"
            string[] cvers = sswver.Split('#');
            if (cvers.Length == 2)
            {
               return (cvers[1]);
            }
            return "";
        }
        /// <summary>
        /// Obtiene la versión de hardware de la plataforma
        /// </summary>
        /// <returns>Un string con la versión (XX.XX) o "" si ha habido un error</returns>
        public string GetHardwareVersion()
        {
            //Remove the start and stop character
            string shwver = SendDataToDevice("#<hwv>",true);
            shwver = shwver.Replace("<", "").Replace(">", "");
            //When return we can split by "#"
            string[] cvers = shwver.Split('#');
            if (cvers.Length == 2)
            {
                return (cvers[1]);
            }
            return "";
        }

        /// <summary>
        /// Modifica la altura de las plataformas
        /// </summary>
        /// <param name="plat">Estructura que contiene las alturas</param>
        /// <returns>True si todo ha ido bien, false si ha habido error</returns>
        public bool SetHeight(PlatformsHeight plat)
        {
            string comm="#<gmh ";
            // -1 means leave this platform as it is and is sent as "!". An out-of-range step is
            // not rejected: ConvertStep2Pot returns -2, which is sent as "-2".
            if (plat.PositionP1 == -1)
            {
                comm += "!;";
            }
            else
            {
                // Heights are sent as potentiometer values, not steps. For example PositionP1 = 3
                // with the others -1 builds "#<gmh 162;!;!;!;>".
                comm += PlatformsHeight.ConvertStep2Pot(plat.PositionP1).ToString()+";";
            }
            if (plat.PositionP2 == -1)
            {
                comm += "!;";
            }
            else
            {
                comm += PlatformsHeight.ConvertStep2Pot(plat.PositionP2).ToString()+";";
            }
            if (plat.PositionP3 == -1)
            {
                comm += "!;";
            }
            else
            {
                comm += PlatformsHeight.ConvertStep2Pot(plat.PositionP3).ToString()+";";
            }
            if (plat.PositionP4 == -1)
            {
                comm += "!;>";
            }
            else
            {
                comm += PlatformsHeight.ConvertStep2Pot(plat.PositionP4).ToString()+";>";
            }
            string conf = SendDataToDevice(comm, false);
            if(conf.StartsWith("Error"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Modifica el movimiento de las plataformas
        /// </summary>
        /// <param name="plat">Estructura que contiene los movimientos</param>
        /// <returns>True si todo ha ido bien, false si ha habido error</returns>
        public bool SetMotion(PlatformsMotion plat)
        {
            string comm = "#<gps ";
            if (plat.MotionP1 == Motion.Nothing)
            {
                comm += "!;";
            }
            else
            {
                // The enum is sent as its integer value. Up, Stop, Nothing, Down builds "#<gps
                // 1;0;!;-1;>".
                comm += (int)plat.MotionP1;
                comm+= ";";
            }
            if (plat.MotionP2 == Motion.Nothing)
            {
                comm += "!;";
            }
            else
            {
                comm += (int)plat.MotionP2 + ";";
            }
            if (plat.MotionP3 == Motion.Nothing)
            {
                comm += "!;";
            }
            else
            {
                comm += (int)plat.MotionP3 + ";";
            }
            if (plat.MotionP4 == Motion.Nothing)
            {
                comm += "!;>";
            }
            else
            {
                comm += (int)plat.MotionP4 + ";>";
            }
            string conf = SendDataToDevice(comm, false);
            if (conf.StartsWith("Error")) return false;
            return true;
        }

        /// <summary>
        /// Obtiene la altura de las plataformas
        /// </summary>
        /// <returns>Estructura que contiene el estado de alturas de las plataformas</returns>
        public PlatformsHeight GetHeight()
        {
            string comm = SendDataToDevice("#<smh>",true);
            //Remove the start and stop character
            comm = comm.Replace("<", "").Replace(">", "");
            //When return we can split by "#"
            string[] cvers = comm.Split('#');
            PlatformsHeight plat=null;
            // A valid reply splits into 6 parts: text before the first '#', four potentiometer
            // values and one trailing field. Any other count returns null. A non-numeric value
            // makes Int32.Parse throw to the caller.
            if (cvers.Length == 6)
            {
                // A reading outside every band becomes -2, not an exception. For example a raw
                // value of 45 gives -2 for that platform.
                plat = new PlatformsHeight(PlatformsHeight.ConvertPot2Step(Int32.Parse(cvers[1])), PlatformsHeight.ConvertPot2Step(Int32.Parse(cvers[2])), PlatformsHeight.ConvertPot2Step(Int32.Parse(cvers[3])), PlatformsHeight.ConvertPot2Step(Int32.Parse(cvers[4])));
            }
            return plat;
        }
        /// <summary>
        /// Obtiene la posición de las plataformas.
        /// </summary>
        /// <returns>Estructura que contiene la posiciones de las plataformas</returns>
        public PlatformsHeight GetPosition()
        {
            string comm = SendDataToDevice("#<spp>", true);
            //Remove the start and stop character
            comm = comm.Replace("<", "").Replace(">", "");
            //When return we can split by "#"
            string[] cvers = comm.Split('#');
            PlatformsHeight plat = null;
            // Unlike GetHeight, this expects 5 parts and stores the four values without converting
            // them to steps.
            if (cvers.Length == 5)
            {
                plat = new PlatformsHeight(Int32.Parse(cvers[1]), Int32.Parse(cvers[2]), Int32.Parse(cvers[3]), Int32.Parse(cvers[4]));
            }
            return plat;
        }

        /// <summary>
        /// Obtiene los movimientos de las plataformas
        /// </summary>
        /// <returns>Estructura que contiene el estado de movimientos de las plataformas</returns>
        public PlatformsMotion GetMotion()
        {
            //Remove the start and stop character
            string comm = SendDataToDevice("#<sps>",true);
            comm = comm.Replace("<", "").Replace(">", "");
            //When return we can split by "#"
            string[] cvers = comm.Split('#');
            PlatformsMotion plat = null;
            if (cvers.Length == 5)
            {
                // The values are cast directly to Motion, so 1 is Up and -1 is Down. This is the
                // enum coding, not the 0/1/2 coding of the int constructor. Values outside the
                // enum are stored unchanged.
                plat = new PlatformsMotion((Motion)Int32.Parse(cvers[1]), (Motion)Int32.Parse(cvers[2]), (Motion)Int32.Parse(cvers[3]), (Motion)Int32.Parse(cvers[4]));
            }
            return plat;
        }

        /// <summary>
        /// Obtiene el estado de conexión de las plataformas
        /// </summary>
        /// <returns>0 si no hay plataformas conectadas, 1 en caso contrario</returns>
        public string GetRemoteState()
        {
            //Remove the start and stop character
            string sraw = SendDataToDevice("#<srm>", true);
            string comm = sraw.Replace("<", "").Replace(">", "");
            //When return we can split by "#"
            string[] cvers = comm.Split('#');
            // On a well-formed reply the single field is returned whatever it holds. Otherwise the
            // raw reply is wrapped as "RAW:_..._" so the caller can see what arrived.
            if (cvers.Length == 2)
            {
                return (cvers[1]);
            }
            //Si llegamos aqui es que hay alguna falla 
            return "RAW:_"+sraw+"_";
        }
        #endregion
        
    }
    /// <summary>
    /// Representa la altura de las plataformas
    /// </summary>
    public class PlatformsHeight
    {
        private int _posPlat1;
        private int _posPlat2;
        private int _posPlat3;
        private int _posPlat4;

        public PlatformsHeight(int PositionP1, int PositionP2,int PositionP3,int PositionP4)
        {
            _posPlat1 = PositionP1;
            _posPlat2 = PositionP2;
            _posPlat3 = PositionP3;
            _posPlat4 = PositionP4;
        }

        public int PositionP1
        { 
            get{return _posPlat1;}
            set { _posPlat1 = value; }
        }

        public int PositionP2
        {
            get { return _posPlat2; }
            set { _posPlat2 = value; }
        }

        public int PositionP3
        {
            get { return _posPlat3; }
            set { _posPlat3 = value; }
        }

        public int PositionP4
        {
            get { return _posPlat4; }
            set { _posPlat4 = value; }
        }

        /// <summary>
        /// Convierte la medida del potenciómetro dentro del rango de alturas 
        /// </summary>
        /// <param name="Pot">Lectura del conversor</param>
        /// <returns>El valor de la altura</returns>
        public static int ConvertPot2Step(int Pot)
        {
            //Degree               Pot    Step
            // < 40                 0       0
            // 50-75                63     1
            // 95-120               107    2
            // 140 - 180            157    3
            // 195 - 215            205    4
            // 225 - 260            240    5
            // 270 - 295            283    6    
            // 305 - 322            313    7
            // 330 - 349            335    8
            // 360 - 400            367    9
            if((Pot>=50)&&(Pot<=75))return 1;
            if((Pot>=95)&&(Pot<=120))return 2;
            if((Pot>=140)&&(Pot<=180))return 3;
            if((Pot>=195)&&(Pot<=215))return 4;
            if((Pot>=225)&&(Pot<=260))return 5;
            if((Pot>=270)&&(Pot<=295))return 6;
            if((Pot>=305)&&(Pot<=322))return 7;
            if((Pot>=330)&&(Pot<=349))return 8;
            if((Pot>=360)&&(Pot<=400))return 9;
            if ((Pot >= 0) && (Pot <= 40)) return 0;
            return(-2);
        }
        /// <summary>
        /// Convierte el valor de la altura a la medida del potenciómetro
        /// </summary>
        /// <param name="Step">Valor de la altura</param>
        /// <returns>El valor del potenciómetro</returns>
        public static int ConvertStep2Pot(int Step)
        {
            //Degree               Pot    Step
            // < 40                 0       0
            // 50-75                63     1
            // 95-120               107    2
            // 140 - 180            157    3
            // 195 - 215            205    4
            // 225 - 260            240    5
            // 270 - 295            283    6    
            // 305 - 322            313    7
            // 330 - 349            335    8
            // 360 - 400            367    9
            if (Step == 1) return 56;
            if (Step == 2) return 116;
            if (Step == 3) return 162;
            if (Step == 4) return 204;
            if (Step == 5) return 241;
            if (Step == 6) return 284;
            if (Step == 7) return 311;
            if (Step == 8) return 340;
            if (Step == 9) return 367;
            if (Step == 0) return 30;           
            return (-2);
        }
    }
}
