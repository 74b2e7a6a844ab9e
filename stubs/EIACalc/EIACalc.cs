using System;
using Library;

namespace EIACalc
{
}
