using System;

namespace __DataPipe
{
public class MulticastAddress
{
    public static bool IsValid(String ip)
    {
        try
        {
            int firstOctet = int.Parse(ip.Split(new[] { '.' }, 4)[0]);
            if ((firstOctet >= 224) && (firstOctet <= 239))
                return true;
        }
        catch(Exception)
        { 
        }

        return false;
    }
}
}
