# Stand-in for the Publicador program's real installer, which this source does not hold:
# it prints its own path and the folder it runs in, nothing more.
Write-Output $PSCommandPath
Write-Output $PWD.Path
