/*
 * Watches the working directory for a file named Events.dat, takes its text and raises each record
 * in it as an event. FileEvents checks for the file every 500 ms. It opens the file without
 * sharing, reads it, deletes it, then splits the text into records on '|' and into fields on tab.
 * Each record of kind A, B, C or D is passed to Events as a myEventsArgs, using the constructor
 * that matches that kind's fields. The loop never returns, so the calling thread stays in it and
 * handlers run on that thread.
 */
using System;
using System.IO;

using Microsoft.PointOfService;
using System.Threading;


namespace Service
{
    /// <summary>
    /// Holds one parsed record: its kind plus either up to four integers or two integers and a
    /// text. Any field the chosen constructor does not set keeps its default: 0 for integers, null
    /// for the text.
    /// </summary>
    public class myEventsArgs : System.EventArgs
    {
        private string typeEvent;
        private int longParameterA;
        private int longParameterB;
        private int longParameterC;
        private int longParameterD;
        private string stringParameter;

        /// <summary>
        /// Used for kinds C and D: only parameter A is set, so B, C and D read 0 and getParameter
        /// reads null.
        /// </summary>
        public myEventsArgs(string type, int parameter)
        {
            typeEvent = type;
            longParameterA = parameter;
        }

        /// <summary>
        /// Used for kind A; C and D stay 0.
        /// </summary>
        public myEventsArgs(string type, int parameter1, int parameter2, string parameter)
        {
            typeEvent = type;
            longParameterA = parameter1;
            longParameterB = parameter2;
            stringParameter = parameter;
        }

        /// <summary>
        /// Used for kind B; getParameter stays null.
        /// </summary>
        public myEventsArgs(string type, int parameter1, int parameter2, int parameter3, int parameter4)
        {
            typeEvent    = type;
            longParameterA = parameter1;
            longParameterB = parameter2;
            longParameterC = parameter3;
            longParameterD = parameter4; 
        }
        ~myEventsArgs()
        {
        }

        public string getType
        {
            get { return typeEvent; }
        }
        
        public int gerParameterA
        {
            get { return longParameterA; }
        }
      
        public int gerParameterB
        {
            get { return longParameterB; }
        }
        

        public int gerParameterC
        {
            get { return longParameterC; }
        }

        public int gerParameterD
        {
            get { return longParameterD; }
        }
        
        public string getParameter
        {
            get { return stringParameter; }
        }

    }

    public delegate void OnEvents(object sender, myEventsArgs e);
    class EventsThread
    {
        public event OnEvents Events;

        /// <summary>
        /// Runs until the process ends; every pass, including one that raised events, ends with a
        /// 500 ms sleep.
        /// </summary>
        public void FileEvents()
        {
            // The path is rebuilt from the current directory each time FileEvents is called, so a
            // later directory change does not affect a running loop.
            String Destino = System.IO.Directory.GetCurrentDirectory();
            Destino += @"\Events.dat";
       
            while (true)
            {
                
                 if (System.IO.File.Exists(Destino)) 
                 {
                     bool ler = false;
                     string lerTodosTexto = "";
                     System.IO.FileStream Arq = null;

                     try
                     {
                         // FileShare.None makes the open fail while another process still holds
                         // the file; the catch then waits 500 ms and tries again on the next pass.
                         Arq = System.IO.File.Open(Destino, FileMode.Open, FileAccess.Read, FileShare.None);

                     }
                     catch (Exception ex)
                     {
                         Thread.Sleep(500);
                         continue;
                     }

                     if(Arq != null)
                     {
                        System.IO.StreamReader Sr = new System.IO.StreamReader(Arq);
                        lerTodosTexto = Sr.ReadToEnd();
                        Sr.Close();
                        Arq.Close();
                        // An empty file is still deleted, but no events are raised for it.
                        if (lerTodosTexto.Length > 0) ler = true;
                     }

                       try
                       {
                           // The file is deleted before dispatch so the same records are not
                           // raised twice. If the delete fails, the dispatch is skipped and the
                           // file is read again on a later pass.
                           System.IO.File.Delete(Destino);
                       }
                       catch (Exception ex1)
                       {
                           Thread.Sleep(500);
                           continue;
                       }

                       if (ler)
                       {

                           char[] delimiterChars = { '|' };
                           // For example, "C\t5|A\t1\t2\tok" gives two records: kind C with A=5,
                           // and kind A with A=1, B=2 and text "ok". A trailing '|' adds an empty
                           // record that matches no kind.
                           String[] elemento = lerTodosTexto.Split(delimiterChars);
                           char[] delimiterColumns = { '\t' };
                           
                           for (int i = 0; i < elemento.GetLength(0); i++)
                           {

                               String[] campo = elemento[i].Split(delimiterColumns);

                               // Kind A needs four fields: two integers and a text value. Kind B
                               // needs five fields, all integers after the kind. Kinds C and D
                               // need two fields with one integer. A record with fewer fields or a
                               // non-numeric value is skipped.
                               try
                               {
                               // Fields beyond those a kind reads are ignored. The event is raised
                               // inside this try, so a FormatException, OverflowException or
                               // IndexOutOfRangeException thrown by a handler is also swallowed,
                               // and parsing moves on to the next record.
                               if (campo[0] == "A")
                               {
                                   Events(this, new myEventsArgs(campo[0], (int)Convert.ChangeType(campo[1], typeof(int)), (int)Convert.ChangeType(campo[2], typeof(int)), campo[3]));
                               }
                               else if (campo[0] == "B")
                               {
                                   Events(this, new myEventsArgs(campo[0], (int)Convert.ChangeType(campo[1], typeof(int)), (int)Convert.ChangeType(campo[2], typeof(int)), (int)Convert.ChangeType(campo[3], typeof(int)), (int)Convert.ChangeType(campo[4], typeof(int))));
                               }
                               else if (campo[0] == "C")
                               {
                                   Events(this, new myEventsArgs(campo[0], (int)Convert.ChangeType(campo[1], typeof(int))));
                               }
                               else if (campo[0] == "D")
                               {
                                   Events(this, new myEventsArgs(campo[0], (int)Convert.ChangeType(campo[1], typeof(int))));
                               }
                               }
                               catch (FormatException) { }
                               catch (OverflowException) { }
                               catch (IndexOutOfRangeException) { }
                           }
                       }

                 }
                 Thread.Sleep(500);
            }
        }
        ~EventsThread()
        {
        }
    }
}
