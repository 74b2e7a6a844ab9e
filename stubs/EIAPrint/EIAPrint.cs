using System;
using Library;

namespace EIAPrint
{
}
