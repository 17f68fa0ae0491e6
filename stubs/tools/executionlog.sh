# Sourced by the stand-ins of the Nimbus build tools (GenerateVersionId.exe, GenerateConfigStore.exe):
# collects the entries of the ExecutionLog that NimbusToolTask reads from standard output, writes it,
# and reads an assembly's name and version with monodis.
entries=

xml() {
  printf '%s' "$1" | sed -e 's/&/\&amp;/g' -e 's/</\&lt;/g' -e 's/>/\&gt;/g'
}

# location [FILE]: the location elements of an entry in FILE as a whole, or nothing.
location() {
  [ -z "${1:-}" ] || printf '<File>%s</File><LineStart>0</LineStart><LineEnd>0</LineEnd><ColumnStart>0</ColumnStart><ColumnEnd>0</ColumnEnd>' "$(xml "$1")"
}

# log COLLECTION MESSAGE [FILE]: an entry of Messages, Warnings or Errors, located in FILE when given.
log() {
  entries+="  <LogEntry OutputCollection=\"$1\"><Message>$(xml "$2")</Message>$(location "${3:-}")</LogEntry>"$'\n'
}

# log_exception SOURCE MESSAGE INNER_SOURCE INNER_MESSAGE FILE: an exception with its inner exception.
log_exception() {
  entries+="  <LogEntry OutputCollection=\"Exceptions\"><Source>$(xml "$1")</Source><Message>$(xml "$2")</Message>$(location "$5")"
  entries+="<InnerException><Source>$(xml "$3")</Source><Message>$(xml "$4")</Message><InnerException /></InnerException></LogEntry>"$'\n'
}

# finish EXIT_CODE: writes the log and exits.
finish() {
  printf '<ExecutionLog>\n%s</ExecutionLog>\n' "$entries"
  exit "$1"
}

# read_assembly PATH: sets assembly_name and assembly_version; a missing file is a located error, an
# unreadable one an exception whose inner exception is monodis's own word.
read_assembly() {
  local info
  if [ ! -f "$1" ]; then
    log Errors "The assembly '$1' was not found." "$1"
    finish 1
  fi
  if ! info=$(monodis --assembly "$1" 2>&1); then
    log_exception "$tool" "The assembly '$1' could not be read." monodis "$info" "$1"
    finish 1
  fi
  assembly_name=$(printf '%s\n' "$info" | sed -n 's/^Name: *//p')
  assembly_version=$(printf '%s\n' "$info" | sed -n 's/^Version: *//p')
}
