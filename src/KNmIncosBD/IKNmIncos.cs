/*
 * Declares the COM-visible contract, under a fixed interface GUID, for choosing the server,
 * logging in, making generic data calls, reading the server date and running SQL. Its arguments
 * are typed object so that COM variants can pass through.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmIncosBD
{
    [ComVisible(true)]
    [Guid("CFBF1D26-9B07-45C7-96F8-6A5665A70466")]
    public interface IKNmIncos
    {
        void Set_Appserver(string server, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
