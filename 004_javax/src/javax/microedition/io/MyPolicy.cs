/*
 * Certificate policy that _connect installs before each managed HTTP request: a server certificate
 * passes only when certificateProblem is zero.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace javax.microedition.io
{
    public class MyPolicy : ICertificatePolicy
    {
        public bool CheckValidationResult(
                  ServicePoint srvPoint,
                  X509Certificate certificate,
                 WebRequest request,
                  int certificateProblem)
        {
          return certificateProblem == 0;
        }
    }

}
