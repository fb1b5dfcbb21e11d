/*
 * Stand-in for wininet.dll's InternetGetConnectedState, for the DllImports in DATA and
 * IsConnected when the program runs under Mono. The build compiles it into libwininet.so.
 * Connected (with the LAN flag) when an interface other than loopback is up with an IPv4 address.
 */
#include <stddef.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>

#define INTERNET_CONNECTION_LAN 0x02

int InternetGetConnectedState(int *description, int reserved)
{
    struct ifaddrs *list, *a;
    int connected = 0;

    (void)reserved;
    if (getifaddrs(&list) == 0)
    {
        for (a = list; a != NULL; a = a->ifa_next)
        {
            if (a->ifa_addr != NULL && a->ifa_addr->sa_family == AF_INET
                && (a->ifa_flags & IFF_UP) && !(a->ifa_flags & IFF_LOOPBACK))
            {
                connected = 1;
                break;
            }
        }
        freeifaddrs(list);
    }
    *description = connected ? INTERNET_CONNECTION_LAN : 0;
    return connected;
}
