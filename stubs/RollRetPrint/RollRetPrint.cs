using System;
using Library;

namespace RollRetPrint
{
}
