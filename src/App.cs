using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace PM
{
    public class App
    {
 
        /// <summary>
        /// This flag is process-wide. Program.Main sets it true when any command-line argument is
        /// given.
        /// </summary>
        private static Boolean isBatch;

        public App()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is batch.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is batch; otherwise, <c>false</c>.
        /// </value>
        public static Boolean IsBatch
        {
            get
            {
                return isBatch;
            }
            set
            {
                isBatch = value;
            }
        }
    }
};
